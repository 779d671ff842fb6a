/// <summary>
/// Id and name record read from the ai_name config list.
/// </summary>
public class AINameModel
{
    public int id;
    public string name;
}
