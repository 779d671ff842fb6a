/*
 * Base view. PlayOpen slides bg down from one view height above to its anchor over 0.5 seconds
 * with OutBack easing, and Awake runs it when isLoadPlay is set and bg exists. PlayClose scales bg
 * to zero over 0.4 seconds and then destroys the GameObject. Each optional callback runs when its
 * tween completes. MyDestory uses the animated close when bg is set and destroys at once
 * otherwise.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class ViewBase : MonoBehaviour
{
    public bool isLoadPlay;
    public RectTransform bg;
    private void Awake()
    {
        if (isLoadPlay && bg != null)
        {
            PlayOpen();
        }
    }


   
    public void InitNovice() 
    {
    }

    public void PlayOpen() 
    {
        RectTransform rt = GetComponent<RectTransform>();
        // The start height comes from this view's own RectTransform, so bg begins just above the
        // view.
        bg.localPosition = new Vector3(0, rt.rect.height);
        bg.DOAnchorPos(new Vector3(0, 0, 0), 0.5f).SetEase(Ease.OutBack).OnComplete(OnPlayComplete);
    }

    public delegate void openCallBack();
    private openCallBack openCall;
    public void PlayOpen(openCallBack callBack) 
    {
        // The stored callback stays set, so a later PlayOpen() call runs it again.
        this.openCall = callBack;
        PlayOpen();
    }



    

    public void PlayClose() 
    {
        bg.DOScale(new Vector3(0, 0, 0), 0.4f).SetEase(Ease.InBack).OnComplete(OnCloseComplete);
    }

    public delegate void closeCallBack();
    private closeCallBack closeCall;
    public void PlayClose(closeCallBack callBack) 
    {
        this.closeCall = callBack;
        PlayClose();
    }

    public virtual void OnClick() 
    {
        Debug.Log("ViewBase --- OnClick");
    }

    public virtual void destroyView() 
    {
        ViewController.getInstance().RemoveView(this);
    }

    public void MyDestory() 
    {
        if (bg != null)
        {
            PlayClose();
        }
        else 
        {
            GameObject.Destroy(this.gameObject);
        }
    }
    private void OnPlayComplete() 
    {
        if (this.openCall != null) 
        {
            this.openCall();
        }
    }

    private void OnCloseComplete() 
    {
        if (this.closeCall != null)
        {
            this.closeCall();
        }
        // The close callback runs before the GameObject is destroyed.
        GameObject.Destroy(this.gameObject);
    }

    public void DestroyAllChild(GameObject parcent) 
    {
        for (int i = parcent.transform.childCount - 1; i >= 0; i--)
        {
            GameObject.Destroy(parcent.transform.GetChild(i).gameObject);
        }
    }
}
