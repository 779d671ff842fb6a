/*
 * A name plate and health bar for a dinosaur, where the bar is hpSp scaled along x.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DinosaurItemUI : MonoBehaviour
{
    public TextMeshPro nameLabel;
    public GameObject hpSp;
    public GameObject hpNode;
    public void UpdateView(DinosaurModel dinosaurModel)
    {
        nameLabel.text = dinosaurModel.name;
        SetHp(1,false);
    }

    public void SetHp(float p, bool isAni = false)
    {
        // Out-of-range values are clamped, so 1.3 shows a full bar and -0.2 an empty one; isAni
        // tweens the change over 0.5 s.
        p = Mathf.Clamp(p, 0, 1);
        if (isAni)
        {
            hpSp.transform.DOScaleX(p, 0.5f);
        }
        else
        {
            hpSp.transform.localScale = new Vector3(p, 1, 1);
        }
    }

    public void PlayHpTip(string tip, Color color)
    {
        ViewController.getInstance().showHpTip(tip, hpNode.transform.localPosition + transform.position, color);
    }
}
