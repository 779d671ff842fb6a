/*
 * Loads every JSON table under Resources/Config through LitJson into lookup maps and grouped
 * lists, and sums the rand weights while loading. The getters then read those maps, and several
 * make weighted random picks from the summed totals. The single shared instance has to run
 * initConfig before any getter is used. IntoGame has to run before names are drawn, because it
 * refills the pool that getRangeAINameModel empties.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ModelManager
{
    private static ModelManager _instance;

    /// <summary>
    /// Obstacle records keyed by name, not id, so two obstacles with the same name make initConfig
    /// throw.
    /// </summary>
    public Dictionary<string, ObsModel> attackModelMap = new Dictionary<string, ObsModel>();
    public Dictionary<int, GrowModel> growModelMap = new Dictionary<int, GrowModel>();
    public Dictionary<int, SigninDayModel> signinModelMap = new Dictionary<int, SigninDayModel>();
    public Dictionary<int, AIModel> aiModelMap = new Dictionary<int, AIModel>();
    public Dictionary<int, CharacterModel> characterModelMap = new Dictionary<int, CharacterModel>();
    public Dictionary<int, DinosaurModel> dinosaurMap = new Dictionary<int, DinosaurModel>();
    /// <summary>
    /// Filled together with dinosaurMap; each list keeps config order and is the pool for
    /// getRanDinosaurByType.
    /// </summary>
    public Dictionary<DinosaurType, List<DinosaurModel>> dinosaurTypeModels = new Dictionary<DinosaurType, List<DinosaurModel>>();
    public Dictionary<int, InnerlevelModel> innerLevelModelMap = new Dictionary<int, InnerlevelModel>();
    public Dictionary<int, WeaponModel> weaponModelMap = new Dictionary<int, WeaponModel>();
    public Dictionary<int, SkinModel> skinModelMap = new Dictionary<int, SkinModel>();
    /// <summary>
    /// Filled together with skinModelMap; each list keeps config order and is the pool for trial
    /// picks and purchasable-skin searches.
    /// </summary>
    public Dictionary<SkinType, List<SkinModel>> skinTypeModelMap = new Dictionary<SkinType, List<SkinModel>>();
    public Dictionary<int, StarModel> starModelMap = new Dictionary<int, StarModel>();
    public List<AINameModel> aINameModels = new List<AINameModel>();
    /// <summary>
    /// Working copy of aINameModels that shrinks as names are drawn; IntoGame rebuilds it.
    /// </summary>
    public List<AINameModel> rangeAiNameModels = new List<AINameModel>();
    public Dictionary<BuffModelType, List<BuffModel>> buffModelTypeModels = new Dictionary<BuffModelType, List<BuffModel>>();
    public Dictionary<int, BuffModel> buffModelMap = new Dictionary<int, BuffModel>();
   

    public int MaxLevel = 20;
    public int maxStar;
    public int maxGrowLevel;
    /// <summary>
    /// Sum of every AI rand_weight, used as the exclusive upper bound of getRandAIModel's roll.
    /// </summary>
    public int MaxAIRandWeight;
    public int WeaponAiUseWeight;
    public int WeaponAiBuildWeight;
    /// <summary>
    /// Trial weights are split in two: Weapon skins add to SkinWeaponWeight and skins of every
    /// other type add to SkinRoleWeight.
    /// </summary>
    public int SkinWeaponWeight;
    public int SkinRoleWeight;

    public static ModelManager getInstance()
    {
        if(_instance == null)
        {
            _instance = new ModelManager();
        }
        return _instance;
    }

    /// <summary>
    /// Loads the tables in a fixed order. A missing asset fails at textAsset.text, and a duplicate
    /// key throws in Dictionary.Add. Nothing here clears the maps or totals, so a second call
    /// throws on the first repeated key.
    /// </summary>
    public void initConfig()
    {
        TextAsset textAsset;
        string path = "Config/";

        //obs
        textAsset = Resources.Load<TextAsset>(path + "obstacle");
        //用JsonMapper.toObject把json串转换成List<T>型的。(需要导入LitJson的命名空间：using LitJson;)
        List<ObsModel> modelList = JsonMapper.ToObject<List<ObsModel>>(textAsset.text);
        for (int i = 0; i < modelList.Count; i++)
        {
            attackModelMap.Add(modelList[i].name, modelList[i]);
        }

        textAsset = Resources.Load<TextAsset>(path + "grow");
        List<GrowModel> growMouldList = JsonMapper.ToObject<List<GrowModel>>(textAsset.text);
        for (int i = 0; i < growMouldList.Count; i++)
        {
            growModelMap.Add(growMouldList[i].id, growMouldList[i]);
            // Tracks the highest id rather than the count; ids 1, 2 and 5 give 5.
            maxGrowLevel = Mathf.Max(maxGrowLevel,growMouldList[i].id);
        }
        
        textAsset = Resources.Load<TextAsset>(path + "signin");
        List<SigninDayModel> signinDayModels = JsonMapper.ToObject<List<SigninDayModel>>(textAsset.text);
        for (int i = 0; i < signinDayModels.Count; i++)
        {
            signinModelMap.Add(signinDayModels[i].id, signinDayModels[i]);
        }

        textAsset = Resources.Load<TextAsset>(path + "ai");
        List<AIModel> aiModels = JsonMapper.ToObject<List<AIModel>>(textAsset.text);
        for (int i = 0; i < aiModels.Count; i++)
        {
            aiModelMap.Add(aiModels[i].id,aiModels[i]);
            MaxAIRandWeight += aiModels[i].rand_weight;
        }

        textAsset = Resources.Load<TextAsset>(path + "character");
        List<CharacterModel> characterModels = JsonMapper.ToObject<List<CharacterModel>>(textAsset.text);
        for (int i = 0; i < characterModels.Count; i++)
        {
            characterModelMap.Add(characterModels[i].id, characterModels[i]);
        }

        textAsset = Resources.Load<TextAsset>(path + "innerlevel");
        List<InnerlevelModel> innerlevelModels = JsonMapper.ToObject<List<InnerlevelModel>>(textAsset.text);
        for (int i = 0; i < innerlevelModels.Count; i++)
        {
            innerLevelModelMap.Add(innerlevelModels[i].id, innerlevelModels[i]);
        }

        //初始化武器配置
        textAsset = Resources.Load<TextAsset>(path + "weapon");
        List<WeaponModel> weaponModel = JsonMapper.ToObject<List<WeaponModel>>(textAsset.text);
        for (int i = 0; i < weaponModel.Count; i++)
        {
            weaponModelMap.Add(weaponModel[i].id, weaponModel[i]);
            WeaponAiUseWeight += weaponModel[i].ai_use_weight;
            WeaponAiBuildWeight += weaponModel[i].build_weight;
        }
        //初始化皮肤配置
        textAsset = Resources.Load<TextAsset>(path + "skins");
        List<SkinModel> skinModel = JsonMapper.ToObject<List<SkinModel>>(textAsset.text);
        for (int i = 0; i < skinModel.Count; i++)
        {
            skinModelMap.Add(skinModel[i].id, skinModel[i]);
            // The list for a type is created the first time that type appears, so later skins of
            // the type append to it.
            if (!skinTypeModelMap.ContainsKey(skinModel[i].skin_type))
            {
                skinTypeModelMap.Add(skinModel[i].skin_type, new List<SkinModel>());
            }
            skinTypeModelMap[skinModel[i].skin_type].Add(skinModel[i]);
            if (skinModel[i].skin_type == SkinType.Weapon)
            {
                SkinWeaponWeight += skinModel[i].skin_try_weight;
            }
            else
            {
                SkinRoleWeight += skinModel[i].skin_try_weight;
            }
        }

        //初始化星级配置
        textAsset = Resources.Load<TextAsset>(path + "star");
        List<StarModel> starModel = JsonMapper.ToObject<List<StarModel>>(textAsset.text);
        for (int i = 0; i < starModel.Count; i++)
        {
            starModelMap.Add(starModel[i].id, starModel[i]);
            maxStar = Mathf.Max(maxStar, starModel[i].id);
        }

        //配置
        textAsset = Resources.Load<TextAsset>(path + "config");
        List<ConfigModel> location = JsonMapper.ToObject<List<ConfigModel>>(textAsset.text);
        // Only the first entry of the config array is used; an empty array throws.
        MyConfig.initLocationConfig(location[0]);

        textAsset = Resources.Load<TextAsset>(path + "ai_name");
        // Replaces the whole name list; the drawable copy is made later in IntoGame.
        aINameModels = JsonMapper.ToObject<List<AINameModel>>(textAsset.text);

        //dinosaur
        textAsset = Resources.Load<TextAsset>(path + "dinosaur");
        List<DinosaurModel> dinosaurModels = JsonMapper.ToObject<List<DinosaurModel>>(textAsset.text);
        for (int i = 0; i < dinosaurModels.Count; i++)
        {
            dinosaurMap.Add(dinosaurModels[i].id,dinosaurModels[i]);
            if (!dinosaurTypeModels.ContainsKey(dinosaurModels[i].type))
            {
                dinosaurTypeModels[dinosaurModels[i].type] = new List<DinosaurModel>();
            }
            dinosaurTypeModels[dinosaurModels[i].type].Add(dinosaurModels[i]);
        }

        //buff
        textAsset = Resources.Load<TextAsset>(path + "buff");
        List<BuffModel> buffModels = JsonMapper.ToObject<List<BuffModel>>(textAsset.text);
        for (int i = 0; i < buffModels.Count; i++)
        {
            buffModelMap.Add(buffModels[i].id, buffModels[i]);
            if (!buffModelTypeModels.ContainsKey(buffModels[i].type))
            {
                buffModelTypeModels[buffModels[i].type] = new List<BuffModel>();
            }
            buffModelTypeModels[buffModels[i].type].Add(buffModels[i]);
        }
    }

    public AIModel getRandAIModel()
    {
        // Weighted pick: with weights 3 and 1 the total is 4 and the roll is 0 to 3. Rolls 0 to 2
        // fall under id 1 and roll 3 falls under id 2.
        int totalRandWeight = Random.Range(0,MaxAIRandWeight);
        int currRandWeight = 0;
        for (int i = 0; i < aiModelMap.Count; i++)
        {
            // Walks ids 1 through Count, so the ids must be contiguous from 1 or the lookup throws
            // KeyNotFoundException.
            if (totalRandWeight < currRandWeight + aiModelMap[(i + 1)].rand_weight)
            {
                return aiModelMap[(i + 1)];
            }
            currRandWeight += aiModelMap[(i + 1)].rand_weight;
        }
        // Reached when every weight is zero, because no roll is then below a running sum.
        return null;
    }

    public AIModel getAIModelById(int id)
    {
        return aiModelMap[id];
    }

    public InnerlevelModel getInnerlevelModel(int type,int level)
    {
        // Level 5 of type 2 maps to key 205, so levels must stay below 100 to keep types apart.
        return innerLevelModelMap[type * 100 +level];
    }

    public CharacterModel getRandomCharacterModel()
    {
        int rand = Random.Range(0, characterModelMap.Count);
        // The roll of 0 to Count-1 becomes id 1 to Count, so character ids must be contiguous from
        // 1.
        return characterModelMap[(rand + 1)];
    }

    public WeaponModel getRandomWeapon()
    {
        // Copies the values into an array so a random index can be used; an empty map gives index
        // 0 on an empty array and throws.
        WeaponModel[] weapons = new WeaponModel[weaponModelMap.Count];
        int i = 0;
        foreach (var weapon in weaponModelMap.Values)
        {
            weapons[i] = weapon;
            i++;
        }
        return weapons[Random.Range(0, weapons.Length)];
    }

    public WeaponModel getRandAIUseWeaponModel()
    {
        // Same cumulative scheme as getRandAIModel, but it walks the dictionary values in their
        // enumeration order.
        int totalRandWeight = Random.Range(0, WeaponAiUseWeight);
        int currRandWeight = 0;
        foreach (var weapon in weaponModelMap.Values)
        {
            if (totalRandWeight < weapon.ai_use_weight + currRandWeight)
            {
                return weapon;
            }
            currRandWeight += weapon.ai_use_weight;
        }
        return null;
    }
    
    public WeaponModel getRandBuildWeaponModel()
    {
        // Same scheme, using build_weight and its total.
        int totalRandWeight = Random.Range(0, WeaponAiBuildWeight);
        int currRandWeight = 0;
        foreach (var weapon in weaponModelMap.Values)
        {
            if (totalRandWeight < weapon.build_weight + currRandWeight)
            {
                return weapon;
            }
            currRandWeight += weapon.build_weight;
        }
        return null;
    }

    public SkinModel getRandTrialSkinModel(SkinType skinType)
    {
        // The roll bound is the Weapon total or the shared total of all other skin types,
        // depending on skinType.
        int totalRandWeight = Random.Range(0, skinType == SkinType.Weapon ? SkinWeaponWeight : SkinRoleWeight);
        int currRandWeight = 0;
        // Throws KeyNotFoundException when config has no skin of this type.
        List<SkinModel> models = skinTypeModelMap[skinType];
        for (int i = 0; i < models.Count; i++)
        {
            SkinModel model = models[i];
            if (totalRandWeight < model.skin_try_weight + currRandWeight)
            {
                return model;
            }
            currRandWeight += model.skin_try_weight;
        }
        return null;
    }

    public DinosaurModel getRanDinosaurByType(DinosaurType type)
    {
        // The total is summed on each call from this type's list, rather than kept as a field like
        // the AI and weapon totals.
        var totalRad = 0;
        for (int i = 0; i < dinosaurTypeModels[type].Count; i++)
        {
            totalRad += dinosaurTypeModels[type][i].rand_weight;
        }

        var rad = Random.Range(0, totalRad);

        var currWeight = 0f;
        for (int i = 0; i < dinosaurTypeModels[type].Count; i++)
        {
            // With weights 2 and 3 the total is 5; rolls 0 and 1 return the first entry and rolls
            // 2 to 4 return the second.
            if (currWeight + dinosaurTypeModels[type][i].rand_weight > rad)
            {
                return dinosaurTypeModels[type][i];
            }
            currWeight += dinosaurTypeModels[type][i].rand_weight;
        }

        // Reached when the type's weights sum to zero; an unknown type throws earlier at the
        // dictionary lookup.
        return null;
    }
   
    public void IntoGame()
    {
        // Copies the names, so drawing removes from this list and never from aINameModels.
        rangeAiNameModels = new List<AINameModel>(aINameModels.ToArray());
    }
    

    public AINameModel getRangeAINameModel()
    {
        
       // Draws without replacement, so names do not repeat until IntoGame refills the list; an
       // empty list makes index 0 throw.
       var aiNameModel= rangeAiNameModels[Random.Range(0, rangeAiNameModels.Count)];
        rangeAiNameModels.Remove(aiNameModel);
        return aiNameModel;
    }
    
    public BuffModel getRanBuffByType(BuffModelType type)
    {
        var totalRad = 0;
        for (int i = 0; i < buffModelTypeModels[type].Count; i++)
        {
            totalRad += buffModelTypeModels[type][i].rand_weight;
        }

        // Same cumulative weighted pick as getRanDinosaurByType, over this buff type's list.
        var rad = Random.Range(0, totalRad);

        var currWeight = 0f;
        for (int i = 0; i < buffModelTypeModels[type].Count; i++)
        {
            if (currWeight + buffModelTypeModels[type][i].rand_weight > rad)
            {
                return buffModelTypeModels[type][i];
            }
            currWeight += buffModelTypeModels[type][i].rand_weight;
        }
        
        return null;
    }
}
