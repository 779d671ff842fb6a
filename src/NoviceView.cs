/*
 * Drives a tutorial overlay whose mask material closes a spotlight around a UI point.
 * SetCenterUIPos sets the centre and the target radius and starts the shrink. Update lowers
 * curSlider by speed per second until it reaches radius, then shows the hand and the button.
 * Unless SetItCompulsory(true) was called, any touch or left or right mouse press runs the
 * completion callback and destroys the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoviceView: ViewBase
{
    /// <summary>
    /// This is the starting mask radius, and it drops by deltaTime*speed each frame. Starting at
    /// 1000 with speed 10, a target radius of 100 is reached after 90 seconds.
    /// </summary>
    public float curSlider = 1000;
    public Image maskBG;

    public RectTransform handTf;
    public RectTransform btnTf;

    public int speed = 10;
    public int radius = 0;

	private bool isStart = false;

    private bool isItCompulsory;

    private CompleteCallBack completeCallBack;

    public void OffAllClick()
    {
        foreach (Image image in this.GetComponentsInChildren<Image>())
        {
            image.raycastTarget = false;
        }  
    }

    public void SetItCompulsory(bool isC)
    {
        isItCompulsory = isC;
    }

    public void SetCenterUIPos(Vector2 uiPos,int radius)
    {
        Vector4 pos = new Vector4(uiPos.x, uiPos.y,0,0);

        maskBG.material.SetVector("_Center", pos);
        this.radius = radius;
        isStart = true;
    }

    public void ResetHandPos(Vector2 uiPos,bool isShow)
    {
        // Shifts the hand right by half its width and down by half its height from the target
        // point.
        handTf.anchoredPosition = uiPos + new Vector2(handTf.rect.width/2,-handTf.rect.height/2);
        handTf.gameObject.SetActive(isShow);
        btnTf.gameObject.SetActive(isShow);
    }

    public void ResetBtnSize(Vector2 uiPos, Vector2 rect)
    {
        // A zero size makes the button cover the view's whole rect, centred.
        if (rect == Vector2.zero)
        {
            btnTf.anchoredPosition = Vector2.zero;
            RectTransform pTf = this.GetComponent<RectTransform>();
            btnTf.sizeDelta = new Vector2(pTf.rect.width, pTf.rect.height);
            return;
        }

        btnTf.sizeDelta = rect;
        btnTf.anchoredPosition = uiPos;
    }

    public void HideMaskBg()
    {
        maskBG.gameObject.SetActive(false);
    }

    public void SetCallBack(CompleteCallBack completeCallBack)
    {
        this.completeCallBack = completeCallBack;
    }

    public void OnBtnClick()
    {
        btnTf.GetComponent<Image>().raycastTarget = true;
    }

    void Update () {

        if (isStart)
        {
            curSlider -= Time.deltaTime * speed;
            if (curSlider <= radius)
            {
                maskBG.material.SetFloat("_Silder", radius);
                isStart = false;
                handTf.gameObject.SetActive(true);
                btnTf.gameObject.SetActive(true);
            }
            else
            {
                maskBG.material.SetFloat("_Silder", curSlider);
            }
        }

        if (!isItCompulsory)
        {
            if (Input.touchCount > 0 || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
            {
                OnClick();
            }
        }
	}

    public override void OnClick()
    {
        Debug.Log("OnClick");
        if (completeCallBack != null)
        {
            completeCallBack();
        }

        destroyView();
    }
}
