/// <summary>
/// Stat record looked up by a combined key, type times 100 plus level.
/// </summary>
public class InnerlevelModel
{
    public  int  id;
    public double  uplevel_need;
    public double  attack;
    public double  hp;
    public double  move_speed;
    public double  attack_speed;
    public double  attack_range;
    public double  score;
}
