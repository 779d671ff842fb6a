/// <summary>
/// Plain data record for one weapon: id, name, prefab string, six double bonuses, UI scale, two
/// integer weights and power, without behavior.
/// </summary>
public class WeaponModel {
    public int id;
    public string name;
    public string prefab;
    public double attack_bonus;
    public double hp_bonus;
    public double move_speed_bonus;
    public double attack_speed_bonus;
    public double attack_range_bonus;
    public double score_bonus;
    public double ui_scale;
    public int ai_use_weight;
    public int build_weight;
    public int power;
}
