/// <summary>
/// Plain data holder with a name and public integer fields, no behavior.
/// </summary>
public class ObsModel 
{
    public int id;

    public string name;

    public int attack;

    public int hp;

    public int score;

    public int drop;
}
