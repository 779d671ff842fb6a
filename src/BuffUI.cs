/*
 * Shows the icon and countdown of one active buff. UpdateView stores the buff, starts cdTime at
 * its duration and shows the three widgets that Awake hid, after which Update counts down each
 * frame while a buff is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffUI : MonoBehaviour
{
    public Image cdBg;
    public Image slider;
    public Text label;

    public BuffModel buffModel;
    public float cdTime;

    void Awake()
    {
        MyClear();

    }

    public void UpdateView(BuffModel model)
    {
        buffModel = model;
        cdTime = (float)model.duration;
        label.text = model.duration.ToString();
        Sprite sp = Resources.Load<Sprite>(MyConfig.UIDir + model.icon);
        cdBg.sprite = sp;
        slider.sprite = sp;

        cdBg.gameObject.SetActive(true);
        slider.gameObject.SetActive(true);
        label.gameObject.SetActive(true);
    }

    public void UpdateCdLabel()
    {
        label.text = ((int)cdTime).ToString();
    }

    public void Update()
    {
        if (buffModel != null)
        {
            cdTime -= Time.deltaTime;
            // Fill is the remaining fraction: a duration of 10 after 2.5 s gives cdTime 7.5, fill
            // 0.75 and the label "7", because the label truncates.
            slider.fillAmount = cdTime/(float)buffModel.duration;
            UpdateCdLabel();
        }
    }

    public void MyClear()
    {
        cdBg.gameObject.SetActive(false);
        slider.gameObject.SetActive(false);
        label.gameObject.SetActive(false);
    }
}
