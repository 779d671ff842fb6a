/*
 * Holds seven numeric stats. The constructor fills them all with one value, and GetModifiedStats
 * copies a base set into a target before passing each stat through every modifier in list order,
 * each modifier taking the previous result.
 */
using System.Collections.Generic;
[System.Serializable]
public class Stats
{
    public float speed;
    public float hp;
    public float attack;
    public float attackRange;
    public float attackSpeed;
    public float exp;
    public float scanDis;

    public Stats(float defaultValue)
    {
        this.speed = defaultValue;
        this.hp = defaultValue;
        this.attack = defaultValue;
        this.attackRange = defaultValue;
        this.attackSpeed = defaultValue;
        this.exp = defaultValue;
        this.scanDis = defaultValue;
    }

    /// <summary>
    /// Writes into the existing modifiedStats, which must not be null. Passing the same object as
    /// startingStats overwrites the base values.
    /// </summary>
    public static void GetModifiedStats(List<IModifier> modifiers, Stats startingStats, ref Stats modifiedStats)
    {
        modifiedStats.hp = startingStats.hp;
        modifiedStats.speed = startingStats.speed;
        modifiedStats.attack = startingStats.attack;
        modifiedStats.attackRange = startingStats.attackRange;
        modifiedStats.attackSpeed = startingStats.attackSpeed;
        modifiedStats.exp = startingStats.exp;
        modifiedStats.scanDis = startingStats.scanDis;
        // An empty list leaves a plain copy of the starting stats; with several modifiers, list
        // order decides the result.
        for (var i = 0; i < modifiers.Count; i++)
        {
            modifiedStats.hp = modifiers[i].ModifyHp(modifiedStats.hp);
            modifiedStats.attack = modifiers[i].ModifyAttack(modifiedStats.attack);
            modifiedStats.speed = modifiers[i].ModifySpeed(modifiedStats.speed);
            modifiedStats.attackRange = modifiers[i].ModifyAttackRange(modifiedStats.attackRange);
            modifiedStats.attackSpeed = modifiers[i].ModifyAttackSpeed(modifiedStats.attackSpeed);
            modifiedStats.exp = modifiers[i].ModifyExp(modifiedStats.exp);
            modifiedStats.scanDis = modifiers[i].ModifyScanDis(modifiedStats.scanDis);
        }
    }
}
