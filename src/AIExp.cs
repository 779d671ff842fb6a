/*
 * Ignores other roles and chains straight from one tree to the next. While CanAct holds, every 10
 * seconds it adds exp_10sec, parsed with the invariant culture, and the leftover time carries into
 * the next period.
 */
using System.Globalization;
using UnityEngine;

/// <summary>
/// 发育型 AI：不理会其它角色，一直砍树，每 10 秒获得 exp_10sec 经验。
/// </summary>
public class AIExp : AIBase
{
    //距离上次加经验的时间
    float expTime;

    protected override bool OnlyTree()
    {
        return true;
    }

    protected override void Update()
    {
        base.Update();
        if (!CanAct())
        {
            return;
        }
        expTime += Time.deltaTime;
        if (expTime >= 10)
        {
            expTime -= 10;
            role.addExp(float.Parse(model.exp_10sec, CultureInfo.InvariantCulture));
        }
    }
}
