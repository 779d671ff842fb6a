/*
 * Buff config record; the loader groups buffs by type and picks one within a type by rand_weight.
 */
using UnityEngine;

public class BuffModel
{
    public int id;
    public string name;
    public BuffModelType type;
    public string prefab;
    public double attack_add;
    public double hp_add;
    public double attack_speed_add;
    public double scan_dis_add;
    public double duration;
    public int rand_weight;
    public string icon;
}
