/*
 * Offers one weapon skin of the rarity in star, which can be unlocked by watching rewarded videos.
 * UpdateSkin runs once from Start and picks the first still-locked weapon skin of that rarity, or
 * a random one of that rarity when all are unlocked. updateItem then stores that skin and loads
 * its icon. OnClick plays a video whose success callback adds one unlock count toward the skin and
 * sets it as the trial weapon, while OnSkipAdClick sets the trial weapon without a video.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BtnWeaponStart : MonoBehaviour
{
    public Image iconSp;
    public SkinModel skinModel;
    public SkinStar star = SkinStar.Purple;
    // Start is called before the first frame update
    void Start()
    {
        UpdateSkin();
    }
    public void UpdateSkin()
    {
        List<SkinModel> models = ModelManager.getInstance().skinTypeModelMap[SkinType.Weapon];
        List<SkinModel> lockModels = new List<SkinModel>();
        for (int i = 0; i < models.Count; i++)
        {
            if (models[i].rarity_type == star)
            {
                lockModels.Add(models[i]);
            }
        }

        SkinModel skin = null;
        SkinManager sm = SkinManager.getInstance();
        // The list keeps the map's order, so the earliest locked skin of this rarity is chosen.
        for (int i = 0; i < lockModels.Count; i++)
        {
            if (!sm.checkIsUnlock(lockModels[i].id))
            {
                skin = lockModels[i];
                break;
            }
        }
        if (skin != null)
        {
            updateItem(skin);
        }
        else
        {
            updateItem(lockModels[UnityEngine.Random.Range(0, lockModels.Count)]);
        }
    }
    void updateItem(SkinModel skinModel)
    {
        this.skinModel = skinModel;
        iconSp.sprite = Resources.Load<Sprite>(MyConfig.UIDir + skinModel.skin_res);
    }
    public void OnClick()
    {
        DataReportManager.getInstance().Repert(DataReportEventId.purpleClick);
        SkinManager manager = SkinManager.getInstance();
        if (PlatformManager.Jsb.getIsCachedVideo())
        {
            PlatformManager.openAdvert(AdvertType.ExcitationVideo, () => {
                manager.addUnlockCount(skinModel.id);
                // Each finished video adds one count, so with unlock_coin 3 the third video
                // unlocks the skin and earlier videos only grant the trial.
                if (manager.getUnlockCount(skinModel.id) >= skinModel.unlock_coin)
                {
                    manager.unlockSkin(skinModel.id);
                }
                manager.TrialWeaponId(skinModel.id);
                DataReportManager.getInstance().Repert(DataReportEventId.purple);
            }, () => {
                ViewController.getInstance().showAdFailView();
            });
        }
        else
        {
            ViewController.getInstance().showNoAdView();
        }
        
    }
    public void OnSkipAdClick()
    {
        SkinManager.getInstance().TrialWeaponId(skinModel.id);
    }
}
