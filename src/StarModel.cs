/// <summary>
/// Star-level config record; the loader keeps the highest id as the maximum star.
/// </summary>
public class StarModel
{   
    public int id;
    public string segment_name;
    public string segment_icon;
    public string segment_num;
    public int upgrade_need;
    public int ai_num;
    public double attack_percent;
    public double hp_percent;
    public double range_percent;
}
