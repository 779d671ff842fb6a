/// <summary>
/// Holds a flat set of public int and double fields with no methods, defaults or checks, so each
/// value starts at zero and keeps whatever any code later assigns, negatives included.
/// </summary>
public class ConfigModel
{
    public int InitialScore;
    public int GameTime;
    public double GameStartAniTime;
    public int AdRewardCoin;
    public int ReviveCoin;
    public int NarrowProtectionIntervalTime;
    public double NarrowProtectionPercent;
    public int PoisonCircleOutHp;
    public int WinningStreakCount1;
    public int WinningStreakCount2;
    public int AICd;
    public int BuildWeaponCount;
    public int BuildDinosaurTime;
    public int BuildDinosaurCount;
    public int BuildTreeWidth;
    public int BuildTreeLength;
    public double CheckBuildTreeTime;
    public int CutTreeDropBuffTime;
    public int DinosaurLiveTime;
    public int PlayPaceDis;
}
