using UnityEngine;

/// <summary>
/// 拾取 buff 的对象
/// </summary>
public interface BuffCallBack
{
    void SubBuff(BuffCom com, BuffModel buffModel);
    void BuffSecondCallBack(BuffCom com, BuffModel buffModel);
    Vector3 GetBuffPos();
}
