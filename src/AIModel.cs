/// <summary>
/// Plain record that LitJson fills from the ai config by field name; rand_weight drives the
/// weighted AI pick.
/// </summary>
public class AIModel
{
    public int id;
    public string name;
    public int model_id;
    public double attack_percent;
    public double hp_percent;
    public double speed_percent;
    public int scan_dis;
    public int escape_duration;
    public int pursue_duration;
    public int score;
    public string exp_10sec;
    public int rand_weight;
    public AIType ai_type;
}
