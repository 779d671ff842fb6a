/*
 * Keeps one shared object that opens UI screens as prefabs under a canvas. setCanvas must run
 * first: it records the canvas and its child named "bottom", and without a canvas AddView returns
 * null. AddView instantiates a prefab under the canvas or bottom object and records its ViewBase
 * in views, newest last, for RemoveView and PopView. The hit-point and power tips are created
 * straight under the canvas and never tracked in views.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewController
{
    /// <summary>
    /// Created on the first getInstance call and returned to every later caller.
    /// </summary>
    private static ViewController _instance;
    private GameObject canvas;
    private GameObject bottom;
    public List<ViewBase> views = new List<ViewBase>();

    public static ViewController getInstance()
    {
        if (_instance == null)
        {
            _instance = new ViewController();
        }
        return _instance;
    }

    public GameObject GetBottom()
    {
        return bottom;
    }

    public void setCanvas(GameObject c)
    {
        canvas = c;
        // Only direct children are searched; if several are named "bottom" the last wins, and if
        // none is, bottom keeps its previous value.
        for (int i = 0; i < c.transform.childCount; i++)
        {
            Transform child = c.transform.GetChild(i);
            if (child.name == "bottom")
            {
                bottom = child.gameObject;
            }
        }
    }

    /// <summary>
    /// Each helper like this casts with as, so it relies on the prefab carrying that view type and
    /// on setCanvas having run; a null from AddView throws a NullReferenceException at the member
    /// call.
    /// </summary>
    public void showTip(string tip, float time = 2f)
    {
        (AddView("TipView", false) as TipView).setText(tip, time);
    }

    public void showTip(TextModel[] models, float time = 2f)
    {
        (AddView("TipView", false) as TipView).setText(models, time);
    }

    public void showTipAndPlayScale(string tip)
    {
        (AddView("TipView", false) as TipView).playScale(tip);
    }

    public void showAdFailView()
    {
        (AddView("AdTipView", false) as AdTipView).UpdateView(false);
    }

    public void showNoAdView()
    {
        (AddView("AdTipView", false) as AdTipView).UpdateView(true);
    }

    public ViewBase AddView(string fabName, bool isBottom = false)
    {
        if (canvas == null)
        {
            Debug.Log("canvas == null");
            return null;
        }

        if (isBottom)
        {
            return AddView(fabName, bottom);
        }

        return AddView(fabName, canvas);
    }

    public ViewBase AddView(string fabName, GameObject parent)
    {
        if (canvas == null)
        {
            return null;
        }

        // For example fabName "TipView" loads "Prefab/TipView"; the instance's ViewBase component
        // is what gets tracked.
        var viewObject = Utils.CreateInstance(Resources.Load($"Prefab/{fabName}") as GameObject, parent, true);
        var view = viewObject.GetComponent<ViewBase>();
        views.Add(view);
        return view;
    }

    public void RemoveView(ViewBase view)
    {
        views.Remove(view);
        view.MyDestory();
    }

    public ViewBase PopView()
    {
        // Takes the most recently added view out of the list without destroying it; an empty list
        // gives index -1 and throws.
        var viewBase = views[views.Count - 1];
        views.Remove(viewBase);
        return viewBase;
    }

    public void showFreeCoinView(SuccessCallBack successCallBack = null, FailCallBack failCallBack = null)
    {
        (AddView("FreeCoinView", false) as FreeCoinView).SetCallBack(successCallBack, failCallBack);
    }

    public void showChestView(CompleteCallBack callBack)
    {
        (AddView("ChestView", false) as ChestView).SetCallBack(callBack);
    }

    public void showSettlementView(int rank, int score)
    {
        (AddView("SettlementView", false) as SettlementView).UpdateView(rank, score);
    }

    public void showHpTip(string tip, Vector3 pos, Color color)
    {
        // Loaded from MyConfig.PrefabDir rather than the Prefab/ folder and not added to views.
        var hpTip = Utils.CreateInstance(Resources.Load<GameObject>(MyConfig.PrefabDir + "HpTip"), canvas, true)
            .GetComponent<HpTip>();
        hpTip.SetHpTip(tip, pos);
        hpTip.ChangeColor(color);
    }

    public void showCoinAniView(CoinAniViewModel model)
    {
        (AddView("CoinAniView", false) as CoinAniView).updateView(model);
    }

    public void showNoviceStartTipView(SuccessCallBack success)
    {
        (AddView("NoviceStartTip", false) as NoviceStartTip).SetCallBack(success);
    }

    public void showTrialView(SuccessCallBack success, FailCallBack fail)
    {
        // With no trial available the fail callback runs at once and nothing opens, so fail must
        // not be null then.
        if (!SkinManager.getInstance().getIsTrial())
        {
            fail();
            return;
        }
        (AddView("SkinOnTrialView", false) as SkinOnTrialView).SetCallBack(success, fail);
    }

    public void showNoviceBy3dPos(Vector3 pos, int radius)
    {
    }

    public NoviceView showNoviceView(Vector3 pos, Vector2 rect, int radius, bool isItCompulsory, bool isShowMaskBg,
        CompleteCallBack completeCallBack, bool isb = false)
    {
        var noviceView = AddView("NoviceView", isb) as NoviceView;
        // Converts the screen point pos into the view's local space; a null camera is what Unity
        // expects for a screen-space overlay canvas.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(noviceView.GetComponent<RectTransform>(), pos, null,
            out var localPos);

        // With the mask, the highlight is centred on that point with the given radius; without it
        // the mask is hidden and the hand is placed with its flag set to true.
        if (isShowMaskBg)
        {
            noviceView.SetCenterUIPos(localPos, radius);
            noviceView.ResetHandPos(localPos, false);
        }
        else
        {
            noviceView.HideMaskBg();
            noviceView.ResetHandPos(localPos, true);
        }

        noviceView.SetItCompulsory(isItCompulsory);
        noviceView.ResetBtnSize(localPos, rect);
        if (!isItCompulsory)
        {
            noviceView.OffAllClick();
        }

        noviceView.SetCallBack(completeCallBack);

        return noviceView;
    }

    public NoviceView showNoviceView(RectTransform rect, CompleteCallBack completeCallBack)
    {
        // These overloads pass the RectTransform's position as the screen point; this one takes
        // the rect's width as the radius and makes the guide compulsory with the mask shown.
        return showNoviceView(rect.position, rect.sizeDelta, (int) rect.rect.width, true, true, completeCallBack);
    }

    public NoviceView showNoviceView(RectTransform rect, Vector2 size, CompleteCallBack completeCallBack)
    {
        return showNoviceView(rect.position, size, (int) rect.rect.width, true, true, completeCallBack);
    }

    public NoviceView showNoviceView(RectTransform rect, Vector2 size, int radius, CompleteCallBack completeCallBack)
    {
        return showNoviceView(rect.position, size, radius, true, true, completeCallBack);
    }

    public NoviceView showNoviceView(RectTransform rect, bool isShowMaskBg)
    {
        // The non-compulsory overloads fix the radius at 1000.
        return showNoviceView(rect.position, rect.sizeDelta, 1000, false, isShowMaskBg, null);
    }

    public NoviceView showNoviceView(RectTransform rect, bool isShowMaskBg, bool isB)
    {
        return showNoviceView(rect.position, rect.sizeDelta, 1000, false, isShowMaskBg, null, isB);
    }

    public NoviceView showNoviceView(RectTransform rect, bool isShowMaskBg, bool isB,
        CompleteCallBack completeCallBack)
    {
        return showNoviceView(rect.position, rect.sizeDelta, 1000, false, isShowMaskBg, completeCallBack, isB);
    }

    public NoviceView showNoviceView(RectTransform rect, Vector2 size, bool isShowMaskBg, bool isB)
    {
        return showNoviceView(rect.position, size, 1000, false, isShowMaskBg, null, isB);
    }

    public void ShowPowerChangeTip(int p)
    {
        Utils.CreateInstance(Resources.Load<GameObject>(MyConfig.PrefabDir + "PowerShowTip"),
            canvas, true).GetComponent<PowerShowTip>().UpdateView(p);
    }
}
