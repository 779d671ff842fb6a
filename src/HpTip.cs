/*
 * Shows a text label at the screen position of a world point, then runs a chain of DOTween steps:
 * scale in, drift upward, fade out, and destroy the object. Each tween's OnComplete starts the
 * next step. SetHpTip must run after Awake has cached the Text, CanvasGroup and RectTransform on
 * the same object.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HpTip : MonoBehaviour
{
    private Text tip;

    private CanvasGroup canvasGroup;

    private RectTransform rectTransform;

    private void Awake()
    {
        tip = GetComponent<Text>();
        canvasGroup = GetComponent<CanvasGroup>();
        rectTransform = GetComponent<RectTransform>();
    }

    public void ChangeColor(Color c)
    {
        this.tip.color = c;
    }

    public void SetHpTip(string tip, Vector3 pos)
    {
        rectTransform.position = Camera.main.WorldToScreenPoint(pos);
        this.tip.text = tip;
        rectTransform.localScale = Vector3.zero;
        rectTransform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.InOutBack).OnComplete(OnScaleComplete);
    }

    public void OnScaleComplete()
    {
        var pos = rectTransform.anchoredPosition;
        // Moves up 100 units in anchored space.
        pos = pos+new Vector2(0,100);
        rectTransform.DOAnchorPos(pos, 1f).OnComplete(OnMoveComplete);
    }

    public void OnMoveComplete()
    {
        canvasGroup.DOFade(0, 0.5f).OnComplete(OnComplete);
    }

    public void OnComplete()
    {
        Destroy(gameObject);
    }

}
