/*
 * Short-lived tip popup that animates text in, fades its CanvasGroup out and then destroys itself.
 * The plain-string setText fades right away. The rich-text setText and playScale first pop the
 * view in by scale, hold it for one second in DelayTime and then fade. Every fade lasts for the
 * time field.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TipView : ViewBase {

    //提示的文本
    public Text tipText;

    private float time = 0;

    //设置文本
    public void setText(string tip,float time = 0.5f)
    {
        this.time = time;
        tipText.text = tip;
        GetComponent<CanvasGroup>().DOFade(0, time).OnComplete(() =>
        {
            destroyView();
        });
    }

    public void setText(TextModel[] models,float time = 0.5f)
    {
        this.time = time;

        string t = "";
        for(int i=0;i<models.Length;i++)
        {
            // Each model becomes one colored rich-text span, so color "red" with text "Hi" gives
            // <color=red>Hi</color>.
            t += "<color="+models[i].color+ ">"+models[i].text+"</color>";
        }
        tipText.text = t;
        transform.localScale = Vector3.zero;
        transform.DOScale(1, 0.4f).SetEase(Ease.OutBack).OnComplete(delegate
        {
            StartCoroutine(DelayTime());
        });
    }

    public void playScale(string tip)
    {

        // time is not set here, so the fade uses the last value given to setText, or 0 if setText
        // was never called.
        tipText.text = tip;
        transform.localScale = Vector3.zero;
        transform.DOScale(1.2f, 0.5f).SetEase(Ease.OutBack).OnComplete(delegate
        {
            transform.DOScale(1f, 0.5f).OnComplete(delegate
            {
                StartCoroutine(DelayTime());
            });
        });
    }

    public IEnumerator DelayTime()
    {
        yield return new WaitForSeconds(1f);
        GetComponent<CanvasGroup>().DOFade(0, time).OnComplete(delegate
        {
            destroyView();
        });
    }

    //根据文本大小,自适应背景框
    private void Update()
    {
        RectTransform tipRt = tipText.GetComponent<RectTransform>();
        // The frame is made 80 wider than the text and the same height, so text of 200 by 40 gives
        // a frame of 280 by 40.
        GetComponent<RectTransform>().sizeDelta = tipRt.sizeDelta + new Vector2(80, 0);

    }

}
