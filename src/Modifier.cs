/*
 * Two stat modifiers that transform a base value passed in. AddativeModifier adds its own Stats
 * fields, starting from new Stats(0), and MultiplicativeModifier multiplies by them, starting from
 * new Stats(1). Each has a cd that UpdateCD lowers by the elapsed time and returns, and the caller
 * decides what a value at or below zero means. With speed set to 2, the multiplier turns a speed
 * of 5 into 10.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// 属性修改器 加型
/// </summary>
public class AddativeModifier : IModifier
{
    /// <summary>
    /// 加法修改属性
    /// </summary>
    public Stats modifiers;
    /// <summary>
    /// cd has no lower clamp: subtracting more than remains returns a negative value, e.g. 0.5
    /// minus 0.8 gives -0.3.
    /// </summary>
    public float cd;

    public AddativeModifier()
    {
        modifiers = new Stats(0);
    }

    public float ModifyAttack(float attack)
    {
        return modifiers.attack + attack;
    }

    public float ModifyAttackRange(float range)
    {
        return modifiers.attackRange + range;
    }

    public float ModifyAttackSpeed(float attackSpeed)
    {
        return modifiers.attackSpeed + attackSpeed;
    }

    public float ModifyHp(float hp)
    {
        return modifiers.hp + hp;
    }

    public float ModifySpeed(float speed)
    {
        return modifiers.speed + speed;
    }

    public float UpdateCD(float time)
    {
        cd -= time;
        return cd;
    }

    public float ModifyExp(float exp)
    {
        return modifiers.exp+exp;
    }

    public float ModifyScanDis(float sd)
    {
        return modifiers.scanDis+sd;
    }
}

/// <summary>
/// 属性修改器 乘型
/// </summary>
public class MultiplicativeModifier : IModifier
{
    /// <summary>
    /// 乘法修改属性
    /// </summary>
    public Stats modifiers;
    public float cd;

    public MultiplicativeModifier()
    {
        // These fields scale the stats instead of offsetting them, so any field set to 0 makes
        // that stat 0.
        modifiers = new Stats(1);
    }

    public float ModifyAttack(float attack)
    {
        return modifiers.attack * attack;
    }

    public float ModifyAttackRange(float range)
    {
        return modifiers.attackRange * range;
    }

    public float ModifyAttackSpeed(float attackSpeed)
    {
        return modifiers.attackSpeed * attackSpeed;
    }

    public float ModifyHp(float hp)
    {
        return modifiers.hp * hp;
    }

    public float UpdateCD(float time)
    {
        cd -= time;
        return cd;
    }
    public float ModifySpeed(float speed)
    {
        return modifiers.speed * speed;
    }

    public float ModifyExp(float exp)
    {
        return modifiers.exp * exp;
    }

    public float ModifyScanDis(float sd)
    {
        return modifiers.scanDis * sd;
    }
}
