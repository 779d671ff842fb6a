/*
 * Flees a target within scan_dis for escape_duration seconds, each frame heading for a point 5
 * units straight away from it on the ground.
 */
using UnityEngine;

/// <summary>
/// 胆小的 AI：scan_dis 内有角色时向远离它的方向逃跑 escape_duration 秒，之后重新判断。
/// </summary>
public class AITimid : AIBase
{
    protected override bool UpdateRole()
    {
        if (UpdateTarget(model.escape_duration) == null)
        {
            return false;
        }
        Vector3 away = transform.position - target.transform.position;
        away.y = 0;
        MoveTo(transform.position + away.normalized * 5);
        return true;
    }
}
