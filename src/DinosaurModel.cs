/// <summary>
/// Dinosaur config record; the loader indexes it by id and also groups it by type, where
/// rand_weight drives the per-type weighted pick.
/// </summary>
public class DinosaurModel
{
    public int id;
    public DinosaurType type;
    public string name;
    public string prefab;
    public double attack;
    public int hp;
    public double move_speed;
    public double attack_speed;
    public double attack_range;
    public double scan_dis;
    public int pursue_dis;
    public int pursue_duration;
    public int exp_10sec;
    public int rand_weight;
    public int score;
}
