/*
 * Shows one randomly chosen weapon skin offered for trial, with its icon and its attack, HP and
 * range bonuses as percentages. The owner registers success and fail callbacks through
 * SetCallBack. Success runs only after a rewarded video finishes and the player's role has been
 * given the skin's weapon. Closing the view runs fail instead, and either outcome destroys the
 * view.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 试用皮肤
/// </summary>
public class SkinOnTrialView : ViewBase
{
    //点击试用
    public SuccessCallBack success;
    //关闭
    public FailCallBack fail;
    //图标
    public Image iconSp;

    public SkinModel skinModel;

    public Text attackLabel;
    public Text hpLabel;
    public Text rangeLabel;

    public void SetCallBack(SuccessCallBack success, FailCallBack fail)
    {
        this.success = success;
        this.fail = fail;
    }

    public void Start()
    {
        SkinModel skinModel = ModelManager.getInstance().getRandTrialSkinModel(SkinType.Weapon);
        Sprite icon = Resources.Load<Sprite>(MyConfig.UIDir + skinModel.skin_res);
        iconSp.sprite = icon;
        this.skinModel = skinModel;

        string[] nums = skinModel.getDesNums();
        // getDesNums gives the attack, HP and range values in that order, so "10" is shown as
        // "+10%".
        attackLabel.text = "+" + nums[0] + "%";
        hpLabel.text = "+" + nums[1] + "%";
        rangeLabel.text = "+" + nums[2]  + "%";

    }

    /// <summary>
    /// 点击试用
    /// </summary>
    public void onTrialClick()
    {
        DataReportManager.getInstance().Repert(DataReportEventId.skinTryClick);
        if (PlatformManager.Jsb.getIsCachedVideo())
        {
            PlatformManager.openAdvert(AdvertType.ExcitationVideo, new SuccessCallBack(() =>
            {
                // The trial skin's id is also used as its weapon id, and that weapon is put
                // straight onto the live player role.
                WeaponModel weaponModel = ModelManager.getInstance().weaponModelMap[this.skinModel.id];
                GameController.Instance.selfRole.ResetWeapon(weaponModel);
                DataReportManager.getInstance().Repert(DataReportEventId.skinTry);
                success.Invoke();
                destroyView();
            }),new FailCallBack(() =>
            {
                ViewController.getInstance().showAdFailView();
            }));
        }
        else
        {
            ViewController.getInstance().showNoAdView();
        }
    }

    public override void OnClick()
    {
        fail.Invoke();
        destroyView();
    }
}
