/*
 * Pops up a power-change badge. UpdateView shows the value with an up arrow in yellow for zero or
 * positive values, or a down arrow in green for negative ones. It scales the background in over
 * 0.5 seconds, and then Scale holds it for one second, scales it out and destroys the object.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PowerShowTip : MonoBehaviour
{
    public GameObject up;
    public GameObject down;
    public Text powerLabel;
    public Transform bg;

    public void UpdateView(int p)
    {
        powerLabel.text = p.ToString();

        up.SetActive(false);
        down.SetActive(false);
        Vector3 color = new Vector3();
        if (p >= 0)
        {
            up.SetActive(true);
            color = new Vector3(255, 216, 0);
        }
        else
        {
            down.SetActive(true);
            color = new Vector3(24, 255, 0);
        }
        // Converts the 0–255 channel values to the 0–1 range that Color expects.
        color = color/255f;
        powerLabel.color = new Color(color.x,color.y,color.z);

        bg.localScale = new Vector3(0, 0, 0);
        bg.DOScale(new Vector3(1f, 1f, 1f), 0.5f).OnComplete(()=>{

            StartCoroutine(Scale());
        });
    }

    public IEnumerator Scale()
    {
        yield return new WaitForSeconds(1f);

        bg.DOScale(new Vector3(0, 0, 0), 0.5f).OnComplete(()=>{
            Destroy(gameObject);
        });
    }
}
