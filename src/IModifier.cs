/// <summary>
/// 属性修改器
/// </summary>
public interface IModifier
{
    /// <summary>
    /// Each method takes one value and returns a float; for example, ModifyAttack takes the attack
    /// value.
    /// </summary>
    float ModifyAttack(float attack);
    float ModifyAttackRange(float range);
    float ModifyAttackSpeed(float attackSpeed);
    float ModifyHp(float hp);
    float ModifySpeed(float speed);
    float ModifyExp(float exp);
    float ModifyScanDis(float sd);
    float UpdateCD(float time);
}
