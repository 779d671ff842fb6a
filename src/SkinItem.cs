/*
 * Renders one skin cell from a SkinModel: the background for its rarity, its icon, and toggles for
 * selected, in-use and a red dot. A click passes the model to the callback set by SetCallback, so
 * the caller decides how to handle it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinItem : MonoBehaviour
{
    public delegate void CallBack(SkinModel model);

    public GameObject norBg;
    public GameObject orangeBg;
    public GameObject purpleBg;
    public GameObject blueBg;
    public GameObject select;
    public Image icon;
    public GameObject use;
    public GameObject red;

    private SkinModel skinModel;

    private bool isSelect = false;
    private CallBack callBack;

    private bool isUse = false;

    public void SetCallback(CallBack callBack)
    {
        this.callBack = callBack;
    }

    public SkinModel getSkinModel()
    {
        return skinModel;
    }

    public void UpdateItem(SkinModel model)
    {
        skinModel = model;
        norBg.SetActive(model.rarity_type == SkinStar.White);
        orangeBg.SetActive(model.rarity_type == SkinStar.Orange);
        purpleBg.SetActive(model.rarity_type == SkinStar.Purple);
        blueBg.SetActive(model.rarity_type == SkinStar.Blue);

        icon.sprite = Resources.Load<Sprite>(MyConfig.UIDir + model.skin_res);
    }

    public void setSelect(bool select)
    {
        isSelect = select;
        this.select.SetActive(select);
    }

    public void updateRed()
    {
        // The red dot shows only for a gold-unlock skin that is still locked and whose unlock_coin
        // the current ZScore already covers. For example, a skin needing 300 lights it when 500 is
        // held.
        red.SetActive(skinModel.unlock_coin <= MyConfig.ZScore && !SkinManager.getInstance().checkIsUnlock(skinModel.id)&&skinModel.unlock_type == SkinUnlockType.GoldUnlock);
    }

    public void setUse(bool use)
    {
        isUse = use;
        this.use.SetActive(use);
    }

    public void OnSelectClick()
    {
        callBack(skinModel);
    }
}
