/*
 * Shows noAd when isAd is true and adFail otherwise.
 */
using UnityEngine;
public class AdTipView : ViewBase
{
    public GameObject noAd;
    public GameObject adFail;

    public void UpdateView(bool isAd)
    {
        noAd.SetActive(isAd);
        adFail.SetActive(!isAd);
    }
}
