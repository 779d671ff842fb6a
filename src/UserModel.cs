/*
 * Player profile kept in PlayerPrefs under one key per field. initData loads saved values over the
 * defaults and creates a persistent user id on first run. The upgrade, change and AddStar methods
 * update a field and save it, and the getters read growth and star tables from ModelManager using
 * the current grades. copyFrom and copyToNew make field-by-field copies.
 */
using System;
using UnityEngine;

public class UserModel
{
    
    public string userId = "";
    public string userName = "我";
    public int level = 1;
    public int star = 1;
    public int starNum;
    public int grade_attack = 1;
    public int grade_speed = 1;
    public int grade_hp = 1;
    public int roleId = 1;
    public int weaponId = 201;
    public void initData()
    {
        if (PlayerPrefs.HasKey("userId"))
        {
            userId = PlayerPrefs.GetString("userId");
        }
        else
        {
            // The Guid "N" format is 32 hex digits without hyphens; the id is saved so it stays
            // the same across runs.
            userId = Guid.NewGuid().ToString("N");
            PlayerPrefs.SetString("userId",userId);
        }
        
        if (PlayerPrefs.HasKey("level"))
        {
            level = PlayerPrefs.GetInt("level");
        }
        
        if (PlayerPrefs.HasKey("grade_attack"))
        {
            grade_attack = PlayerPrefs.GetInt("grade_attack");
        }
        
        if (PlayerPrefs.HasKey("grade_speed"))
        {
            grade_speed = PlayerPrefs.GetInt("grade_speed");
        }
        
        if (PlayerPrefs.HasKey("grade_hp"))
        {
            grade_hp = PlayerPrefs.GetInt("grade_hp");
        }
        
        if (PlayerPrefs.HasKey("roleId"))
        {
            roleId = PlayerPrefs.GetInt("roleId");
        }

        if (PlayerPrefs.HasKey("weaponId"))
        {
            weaponId = PlayerPrefs.GetInt("weaponId");
        }
        

        if (PlayerPrefs.HasKey("star"))
        {
            star = PlayerPrefs.GetInt("star");
        }
        if (PlayerPrefs.HasKey("starNum"))
        {
            starNum = PlayerPrefs.GetInt("starNum");
        }

    }
    
    /// <summary>
    /// Raises the grade by exactly one, and only if the result stays within ModelManager's
    /// maxGrowLevel; e.g. with a max of 5, grade 4 becomes 5 and grade 5 stays. The hp and speed
    /// upgrades follow the same rule.
    /// </summary>
    public void upgradeAttackLevel(int level = 1)
    {
        if (grade_attack + 1 <= ModelManager.getInstance().maxGrowLevel)
        {
            grade_attack++;
            PlayerPrefs.SetInt("grade_attack", grade_attack);
        }
    }
        
    public void upgradeHpLevel(int level = 1)
    {
        if (grade_hp + 1 <= ModelManager.getInstance().maxGrowLevel)
        {
            grade_hp++;
            PlayerPrefs.SetInt("grade_hp", grade_hp);
        }
    }
        
    public void upgradeSpeedLevel(int level = 1)
    {
        if (grade_speed + 1 <= ModelManager.getInstance().maxGrowLevel)
        {
            grade_speed++;
            PlayerPrefs.SetInt("grade_speed", grade_speed);
        }
    }
        
    /// <summary>
    /// Any other GrowType changes nothing.
    /// </summary>
    public void upgradeLevelByType(GrowType growType, int level = 1)
    {
        if (growType == GrowType.Attack)
        {
            upgradeAttackLevel(level);
        }else if (growType == GrowType.Hp)
        {
            upgradeHpLevel(level);
        }else if (growType == GrowType.Speed)
        {
            upgradeSpeedLevel(level);
        }
        
    }

    public GrowModel getCurGradeAttackModel()
    {
        // The current grade is looked up directly as the growModelMap key.
        return ModelManager.getInstance().growModelMap[grade_attack];
    }
    
    public GrowModel getCurGradeSpeedModel()
    {
        return ModelManager.getInstance().growModelMap[grade_speed];
    }
    
    public GrowModel getCurGradeHpModel()
    {
        return ModelManager.getInstance().growModelMap[grade_hp];
    }

    public GrowModel getGrowModelByType(GrowType growType)
    {
        if (growType == GrowType.Attack)
        {
            return getCurGradeAttackModel();
        }else if (growType == GrowType.Hp)
        {
            return getCurGradeHpModel();
        }else if (growType == GrowType.Speed)
        {
            return getCurGradeSpeedModel();
        }

        // Any other GrowType value yields null.
        return null;
    }

    public void ChangeRoleId(int id)
    {
        // Setting the same id does nothing: no event and no save. The event goes out before the
        // new id is saved.
        if (roleId != id)
        {
            roleId = id;
            EventDispatcher.GameEvent.DispatchEvent(Event.ChangeRoleId,id);
            PlayerPrefs.SetInt("roleId", id);
        }
    }
    
    public void ChangeWeaponId(int id)
    {
        if (weaponId != id)
        {
            weaponId = id;
            EventDispatcher.GameEvent.DispatchEvent(Event.ChangeWeaponId,id);
            PlayerPrefs.SetInt("weaponId", id);

        }
    }

    /// <summary>
    /// The parameter shadows the field, hence this.star. Stars overflow into at most one level per
    /// call, and only when starNum strictly exceeds upgrade_need. For example, with a need of 10,
    /// starNum 8 + 5 = 13 gives starNum 3 and star one higher, while at maxStar the count is
    /// clamped to 10.
    /// </summary>
    public void AddStar(int star)
    {
        starNum += star;
        StarModel model = ModelManager.getInstance().starModelMap[this.star];
        if (starNum > model.upgrade_need && this.star >= ModelManager.getInstance().maxStar)
        {
            starNum = model.upgrade_need;
        }
        else if (starNum > model.upgrade_need)
        {
            starNum -= model.upgrade_need;
            this.star++;
        }
        PlayerPrefs.SetInt("star", this.star);
        PlayerPrefs.SetInt("starNum", starNum);
    }



    /// <summary>
    /// Copies all ten fields and returns this so the call can be chained, as copyToNew does.
    /// </summary>
    public UserModel copyFrom(UserModel userModel)
    {
        this.userId = userModel.userId;
        this.userName = userModel.userName;
        this.level = userModel.level;
        this.star = userModel.star;
        this.starNum = userModel.starNum;
        this.grade_attack = userModel.grade_attack;
        this.grade_speed = userModel.grade_speed;
        this.grade_hp = userModel.grade_hp;
        this.roleId = userModel.roleId;
        this.weaponId = userModel.weaponId;
        return this;
    }
    
    public UserModel copyToNew()
    {
        // The strings are immutable and the rest are ints, so the copy shares no mutable state.
        return new UserModel().copyFrom(this);
    }

    
    
}
