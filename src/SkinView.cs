/*
 * Skin shop screen with two tabs, weapons and roles, that share one list, one 3D preview and one
 * bottom panel. selectId and skinType are the shared state. The tab handlers reset selectId to the
 * user's equipped id and rebuild the list, while a list click changes only selectId. After any
 * change the same refreshes run: UpdateItems marks the selected, equipped and red-dot states,
 * UpdateBottom sets the stats and the use or unlock buttons, and UpdateSkin replaces the preview
 * model. Skins unlock with gold or by counting rewarded-video views; sign-in skins only show a
 * button here.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinView : ViewBase
{
    public SkinType skinType = SkinType.Weapon;

    public Text attackLabel;

    public Text hpLabel;

    public Text attackRangeLabel;

    public GameObject btnUse;

    public GameObject btnUnlock;

    public Text unlockCoinLabel;

    public GameObject btnAd;
    public Text adLabel;

    public GameObject btnSignin;

    /// <summary>
    /// Prefab of the preview canvas. Its child 0 holds weapon models and its child 1 holds role
    /// models.
    /// </summary>
    public GameObject canvasFab;

    public CheckCom checkSkin;
    public GameObject skinRed;
    public CheckCom checkWeapon;
    public GameObject weaponRed;

    public GameObject skinItemFab;
    public GameObject listNode;

    /// <summary>
    /// The preview model currently shown. It is destroyed before each new one is placed, so only
    /// one exists at a time.
    /// </summary>
    private GameObject skinItem;

    private GameObject canvasNode;

    private List<SkinItem> skinItems = new List<SkinItem>();

    //选择的皮肤id
    private int selectId;

    /// <summary>
    /// canvasNode must exist before onWeaponClick runs, because UpdateSkin places the preview under
    /// its children. The weapon tab is the one that opens first.
    /// </summary>
    private void Start()
    {
        checkSkin.SetCallback(onSkinClick);
        checkWeapon.SetCallback(onWeaponClick);
        canvasNode = Utils.CreateInstance(canvasFab,true);

        onWeaponClick(true);
        UpdateBottom();
        UpdateSkin();
    }

    //初始化
    public void InitItems()
    {
        // The list is rebuilt from scratch so the same container can serve both tabs. skinItems is
        // cleared as well, so UpdateItems never walks items that have been destroyed.
        DestroyAllChild(listNode);
        skinItems.Clear();

        List<SkinModel> skinModels = ModelManager.getInstance().skinTypeModelMap[skinType];
        for (int i = 0; i < skinModels.Count; i++)
        {
            GameObject g = Utils.CreateInstance(skinItemFab,listNode);
            SkinItem skinItem = g.GetComponent<SkinItem>();
            skinItem.UpdateItem(skinModels[i]);
            skinItem.SetCallback(ClickItem);
            skinItems.Add(skinItem);
        }

        UpdateItems();
        StartCoroutine(Utils.SetGridHeight(listNode, 3));
    }

    //更新列表
    public void UpdateItems()
    {
        for (int i = 0; i < skinItems.Count; i++)
        {
            SkinItem skinItem = skinItems[i];
            SkinModel skinModel = skinItem.getSkinModel();
            // An item can be both selected and in use. When selectId equals the equipped id, both
            // flags are set.
            skinItems[i].setSelect(selectId == skinModel.id);

            if (skinType == SkinType.Weapon)
            {
                skinItem.setUse(skinModel.id == MyConfig.selfUser.weaponId);
            }
            else if (skinType == SkinType.Role)
            {
                skinItem.setUse(skinModel.id == MyConfig.selfUser.roleId);
            }
            skinItem.updateRed();
        }
    }


    //点击使用
    public void onUseClick()
    {
        // After the saved id changes, UpdateBottom hides the use button, because the selected id
        // is now the equipped one.
        SkinModel skinModel = ModelManager.getInstance().skinModelMap[selectId];
        if(SkinType.Role == skinType)
        {
            MyConfig.selfUser.ChangeRoleId(skinModel.id);
        }
        else if (skinType == SkinType.Weapon)
        {
            MyConfig.selfUser.ChangeWeaponId(skinModel.id);
        }
        UpdateBottom();
        UpdateItems();
    }

    //点击解锁(金币解锁)
    public void onUnLockClick()
    {
        SkinModel skinModel = ModelManager.getInstance().skinModelMap[selectId];

        // Example: with 500 coins and an unlock_coin of 300, 300 is taken and the skin is
        // unlocked. With 200 coins the free-coin view opens instead, and if it succeeds only the
        // bottom panel is redrawn so the player can try again.
        if (MyConfig.ZScore >= skinModel.unlock_coin)
        {
            MyConfig.AddScore(-skinModel.unlock_coin, true);
            SkinManager.getInstance()
                .unlockSkin(skinModel.id);

            UpdateBottom();
            UpdateItems();
            ViewController.getInstance().showTip("解锁成功！", 2f);
        }
        else
        {
            ViewController.getInstance().showFreeCoinView(new SuccessCallBack(() =>
            {
                UpdateBottom();
            }),null);
        }
    }

    //点击皮肤列表
    public void ClickItem(SkinModel skinModel)
    {
        selectId = skinModel.id;
        UpdateItems();
        UpdateBottom();
        UpdateSkin();
    }

    //更新右侧皮肤
    public void UpdateSkin()
    {
        if(skinItem != null)
        {
            Destroy(skinItem);
        }

        SkinModel skinModel = ModelManager.getInstance().skinModelMap[selectId];
        if(skinType == SkinType.Weapon)
        {
            //武器
            WeaponModel weaponModel = ModelManager.getInstance()
                .weaponModelMap[selectId];
            GameObject node = canvasNode.transform.GetChild(0).gameObject;
            GameObject g = Utils.CreateInstance(
                Resources.Load<GameObject>("Prefab/"+skinModel.skin_prefab),
                node);
            g.transform.localPosition = Vector3.zero;
            // Weapons get a uniform scale from ui_scale, for example 1.5 on all three axes. Role
            // previews keep their prefab scale.
            g.transform.localScale = new Vector3((float)weaponModel.ui_scale, (float)weaponModel.ui_scale, (float)weaponModel.ui_scale);
            this.skinItem = g;
        }
        else if (skinType == SkinType.Role)
        {
            //人物
            CharacterModel characterModel = ModelManager.getInstance()
                .characterModelMap[selectId];
            GameObject node = canvasNode.transform.GetChild(1).gameObject;
            GameObject g = Utils.CreateInstance(
                Resources.Load<GameObject>("Prefab/" + skinModel.skin_prefab),
                node);
            g.transform.localPosition = Vector3.zero;
            this.skinItem = g;

            Role r = g.GetComponent<Role>();
            r.ClearAllCom();
        }
    }

    //更新底部
    public void UpdateBottom()
    {
        SkinModel skinModel = ModelManager.getInstance().skinModelMap[selectId];
        //更新属性图标
        bool isUse = (skinType == SkinType.Role ?
            MyConfig.selfUser.roleId : MyConfig.selfUser.weaponId)
            == selectId;

        // btnUse appears only for a skin that is unlocked and not already equipped.
        bool isUnlock = SkinManager.getInstance().checkIsUnlock(selectId);

        //使用按钮
        btnUse.SetActive(!isUse && isUnlock);

        //更新属性值
        string[] nums = skinModel.getDesNums();

        // Role stats are shown as plain numbers and weapon stats as percentages, for example "15"
        // versus "15%".
        if (skinType == SkinType.Role)
        {
            attackLabel.text = nums[0];
            hpLabel.text = nums[1];
            attackRangeLabel.text = nums[2];
        }
        else
        {
            attackLabel.text = nums[0]+"%";
            hpLabel.text = nums[1]+"%";
            attackRangeLabel.text = nums[2]+"%";
        }
        // A stat row is hidden only when its value string is exactly "0". A value such as "0.0"
        // would still be shown.
        attackLabel.gameObject.transform.parent.gameObject.SetActive(nums[0] != "0");
        hpLabel.gameObject.transform.parent.gameObject.SetActive(nums[1] != "0");
        attackRangeLabel.gameObject.transform.parent.gameObject.SetActive(nums[2] != "0");

        //金币解锁
        btnUnlock.SetActive(!isUnlock && skinModel.unlock_type == SkinUnlockType.GoldUnlock);
        //广告解锁
        btnAd.SetActive(!isUnlock && skinModel.unlock_type == SkinUnlockType.VideoUnlock);
        //签到解锁
        btnSignin.SetActive(!isUnlock && skinModel.unlock_type == SkinUnlockType.SigninUnlock);

        // For video skins, unlock_coin is the number of views needed, shown as views so far over
        // the target, for example "2/5". For other types it is shown as a coin price. Only one of
        // the two labels is written.
        if (skinModel.unlock_type == SkinUnlockType.VideoUnlock)
        {
            adLabel.text = SkinManager.getInstance().getUnlockCount(skinModel.id) +
                "/" + skinModel.unlock_coin;
        }
        else
        {
            unlockCoinLabel.text = skinModel.unlock_coin + "";
        }

        // The tab red dots show whether each type has a skin that getCanBePurchasedSkin returns,
        // no matter which tab is open.
        skinRed.SetActive(SkinManager.getInstance().getCanBePurchasedSkin(SkinType.Role) != null);
        weaponRed.SetActive(SkinManager.getInstance().getCanBePurchasedSkin(SkinType.Weapon) != null);
    }

    //点击看广告
    public void onAdClick()
    {
        DataReportManager.getInstance().Repert(DataReportEventId.skinClick);
        if (PlatformManager.Jsb.getIsCachedVideo())
        {
            PlatformManager.openAdvert(AdvertType.ExcitationVideo, new SuccessCallBack(() =>
            {
                // selectId is read when the video finishes, so the count goes to whichever skin is
                // selected at that moment.
                SkinModel skinModel = ModelManager.getInstance().skinModelMap[selectId];
                SkinManager.getInstance().addUnlockCount(skinModel.id);
                // Example: with unlock_coin 5, a count going from 4 to 5 unlocks the skin, while a
                // count going from 2 to 3 only shows the plus-one tip.
                if(SkinManager.getInstance().getUnlockCount(skinModel.id) >= skinModel.unlock_coin)
                {
                    SkinManager.getInstance().unlockSkin(skinModel.id);
                    ViewController.getInstance().showTip("解锁成功！",2f);
                }
                else
                {
                    ViewController.getInstance().showTip("观看次数+1", 2f);
                }
                UpdateBottom();
                UpdateItems();
                DataReportManager.getInstance().Repert(DataReportEventId.skin);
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

    //选择武器
    public void onWeaponClick(bool isSelect)
    {
        // Switching tabs drops the previous selection and starts on the equipped weapon.
        skinType = SkinType.Weapon;
        if(skinType == SkinType.Role)
        {
            selectId = MyConfig.selfUser.roleId;
        }
        else if (skinType == SkinType.Weapon)
        {
            selectId = MyConfig.selfUser.weaponId;
        }
        checkWeapon.changeCheck(true);
        checkSkin.changeCheck(false);

        // InitItems must run after selectId is set, because it calls UpdateItems to mark the
        // selected item.
        InitItems();

        UpdateSkin();
        UpdateBottom();
    }

    //选择皮肤
    public void onSkinClick(bool isSelect)
    {
        // Opening the role tab likewise starts on the equipped role before the list is rebuilt.
        skinType = SkinType.Role;
        if (skinType == SkinType.Role)
        {
            selectId = MyConfig.selfUser.roleId;
        }
        else if (skinType == SkinType.Weapon)
        {
            selectId = MyConfig.selfUser.weaponId;
        }
        checkWeapon.changeCheck(false);
        checkSkin.changeCheck(true);

        InitItems();

        UpdateSkin();
        UpdateBottom();
    }

    private void OnDestroy()
    {
        // The preview canvas made in Start is destroyed here together with the view.
        Destroy(canvasNode);
    }
}
