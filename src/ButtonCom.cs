/*
 * Gives press feedback to a UI element: pressing tweens it to 1.2 scale and plays the button
 * sound, and releasing tweens it back to 1.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ButtonCom : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    //当点击按钮时，产生的事件
    public UnityEvent OnTap;
    RectTransform rect;
    public bool isExit;
    private void Awake()
    {
        rect = GetComponent<RectTransform>();
    }
    //当按钮被按下时的方法
    public void OnPointerDown(PointerEventData eventData)
    {
        //利用DOTween动画形成按钮
        rect.DOScale(1.2f, 0.5f);
        isExit = false;
        AudioManager.Am.PlayBtnSound();
    }
    //当按钮弹起的方法
    public void OnPointerUp(PointerEventData eventData)
    {
        rect.DOScale(1, 0.5f);
        // A click fires only when the pointer has not left the element since it went down; the
        // OnClick hook runs for subclasses first, then the inspector-wired OnTap.
        if (!isExit)
        {
            OnClick();
            OnTap.Invoke();
        }
    }

    public virtual void OnClick()
    {

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isExit = true;
    }
}
