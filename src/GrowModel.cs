/// <summary>
/// Per-level growth cost and percent record; the highest id becomes the maximum grow level.
/// </summary>
public class GrowModel
{
    public int id;
    public int gold_attack_cost;
    public double attack_percent;
    public int gold_hp_cost;
    public double hp_percent;
    public int gold_speed_cost;
    public double speed_percent;
}
