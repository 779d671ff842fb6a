/*
 * Skin config record. getDesNums splits skin_description on commas, so "1,2" gives two strings and
 * text without commas gives one.
 */
using UnityEngine;

public class SkinModel
{   
    public int id;
    public SkinType skin_type;
    public SkinStar rarity_type;
    public string skin_res;
    public string skin_prefab;
    public SkinUnlockType unlock_type;
    public int unlock_coin;
    public int skin_try_weight;
    public string skin_description;
    
    public string[] getDesNums()
    {
        return skin_description.Split(',');
    }
}
