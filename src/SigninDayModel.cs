/// <summary>
/// Plain data holder pairing a sign-in day with its icon, rewards and texts.
/// </summary>
public class SigninDayModel
{
    public int id;
    public string name;
    public string signin_icon;
    public int reward_gold;
    public int reward_skinid;
    public string destext;
    public string destext_video;
}
