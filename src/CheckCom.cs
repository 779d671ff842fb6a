/*
 * A toggle button built on ButtonCom: each completed click flips isChecked, swaps between the
 * normal and selected sprites and reports the new state through the callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckCom : ButtonCom
{
    public Image image;
    public Sprite norSprite;
    public Sprite selectSprite;
    public bool isChecked = false;

    CallBack callBack;
    // Start is called before the first frame update
    void Start()
    {
        updateView();
    }

    public void SetCallback(CallBack callBack)
    {
        this.callBack = callBack;
    }

    /// <summary>
    /// Sets the state from code without invoking the callback.
    /// </summary>
    public void changeCheck(bool check)
    {
        isChecked = check;
        updateView();
    }

    public void updateView()
    {
        if (isChecked)
        {
            image.sprite = selectSprite;
        }
        else
        {
            image.sprite = norSprite;
        }
    }

    public override void OnClick()
    {
        isChecked = !isChecked;
        updateView();
        // SetCallback must be called before the first click, because the callback is invoked
        // without a null check.
        callBack(isChecked);
    }
    public  delegate void CallBack(bool isCheck);
}
