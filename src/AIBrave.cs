using UnityEngine;

/// <summary>
/// 勇敢的 AI：追击 scan_dis 内最近的角色 pursue_duration 秒，之后重新选择目标。
/// </summary>
public class AIBrave : AIBase
{
    protected override bool UpdateRole()
    {
        if (UpdateTarget(model.pursue_duration) == null)
        {
            return false;
        }
        MoveTo(target.transform.position);
        return true;
    }
}
