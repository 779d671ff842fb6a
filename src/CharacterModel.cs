/// <summary>
/// Character stat record read from config; the random pick expects ids to run from 1.
/// </summary>
public class CharacterModel
{
    public int id;
    public string name;
    public string prefab;
    public double attack;
    public int hp;
    public double move_speed;
    public double attack_speed;
    public double attack_range;
    public int score;
}
