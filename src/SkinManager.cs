/*
 * Tracks which skins are unlocked, the weapon id currently on trial, and per-skin unlock counters,
 * with the lists and counters kept in PlayerPrefs. On first launch init unlocks every
 * DefaultAllowed skin, so ModelManager.initConfig must already have run. Later launches rebuild
 * the list from the stored string. getIsTrial and getCanBePurchasedSkin combine this state with
 * MyConfig values and the skin config to decide on offers.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkinManager
{
    private static SkinManager _instance;

    /// <summary>
    /// Persisted as one comma-joined string, for example ids 1 and 3 as "1,3".
    /// </summary>
    private List<int> unlockSkinIds = new List<int>();
    /// <summary>
    /// -1 means no trial weapon is active; getIsTrial and ClearTrialId rely on this.
    /// </summary>
    public int trialWeaponId = -1;
    public SwitchType is_open_trial = SwitchType.On;

    public static SkinManager getInstance()
    {
        if (_instance == null)
        {
            _instance = new SkinManager();
        }
        return _instance;
    }

    public void init()
    {
        if (PlayerPrefs.HasKey("unlockSkinIds"))
        {
            // Each piece goes through int.Parse, so a stored piece that is not numeric throws.
            string[] ids = PlayerPrefs.GetString("unlockSkinIds").Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                unlockSkinIds.Add(int.Parse(ids[i]));
            }
        }
        else
        {
            foreach (var skinModel in ModelManager.getInstance().skinModelMap.Values)
            {
                if (skinModel.unlock_type == SkinUnlockType.DefaultAllowed)
                {
                    unlockSkin(skinModel.id);
                }
            }
        }
    }

    /// <summary>
    /// Ignores ids already present. Otherwise it appends the id and rewrites the whole stored
    /// string, so adding 7 to [1,3] stores "1,3,7".
    /// </summary>
    public void unlockSkin(int id)
    {
        var isUnlcok = false;
        for (int i = 0; i < unlockSkinIds.Count; i++)
        {
            if (unlockSkinIds[i] == id)
            {
                isUnlcok = true;
                break;
            }
        }

        if (!isUnlcok)
        {
            unlockSkinIds.Add(id);
            string playerpref = "";
            var firstComma = false;
            for (int i = 0; i < unlockSkinIds.Count; i++)
            {
                if (firstComma)
                {
                    playerpref += ",";
                }
                playerpref += unlockSkinIds[i];
                firstComma = true;
            }
            PlayerPrefs.SetString("unlockSkinIds", playerpref);
        }
    }

    public bool checkIsUnlock(int id)
    {
        for (int i = 0; i < unlockSkinIds.Count; i++)
        {
            if (unlockSkinIds[i] == id)
            {
                return true;
            }
        }
        return false;
    }

    public void TrialWeaponId(int id)
    {
        trialWeaponId = id;
        // Sends the new id to NOTICE_WEAPONICON_REFRESH listeners.
        EventDispatcher.GameEvent.DispatchEvent(EventID.NOTICE_WEAPONICON_REFRESH, id);
    }
    
    public void addUnlockCount(int id)
    {
        int count = getUnlockCount(id);
        count ++;
        // Each skin has its own key; id 5 uses "skin_unlock_count_5", which starts at 0 when
        // missing.
        PlayerPrefs.SetInt(string.Concat("skin_unlock_count_",id) , count);
    }

    public int getUnlockCount(int id)
    {
        if (PlayerPrefs.HasKey(string.Concat("skin_unlock_count_", id)))
        {
            return PlayerPrefs.GetInt(string.Concat("skin_unlock_count_", id));
        }
        return 0;
    }

    public void ClearTrialId()
    {
        trialWeaponId = -1;
    }

    /// <summary>
    /// A trial is offered only when at least 3 games are counted, trials are switched on, no trial
    /// weapon is active, and the platform reports a cached video.
    /// </summary>
    public bool getIsTrial()
    {
        if (MyConfig.GameCount < 3)
        {
            return false;
        }

        if (is_open_trial == SwitchType.Off)
        {
            return false;
        }
        
        if (trialWeaponId != -1)
        {
            return false;
        }

        if (!PlatformManager.Jsb.getIsCachedVideo())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns the first skin of the type, in config order, that is still locked, is GoldUnlock,
    /// and has unlock_coin no greater than MyConfig.ZScore. Returns null when none qualify.
    /// </summary>
    public SkinModel getCanBePurchasedSkin(SkinType skinType)
    {
        List<SkinModel> skinModels = ModelManager.getInstance().skinTypeModelMap[skinType];
        for (int i = 0; i < skinModels.Count; i++)
        {
            SkinModel skinTypeModel = skinModels[i];
            if (!checkIsUnlock(skinTypeModel.id) &&
                MyConfig.ZScore >= skinTypeModel.unlock_coin && 
                skinTypeModel.unlock_type == SkinUnlockType.GoldUnlock)
            {
                return skinTypeModel;
            }
        }
        return null;
    }
}
