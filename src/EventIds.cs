// 事件编号: 发送方与监听方用不同的名字, 同一件事编号相同
public static class Event
{
    public const int RefreshScore = 1;
    public const int ChangeRoleId = 2;
    public const int ChangeWeaponId = 3;
    public const int RefreshKeyNum = 11;
    public const int advertComplate = 15;
    public const int ChangeSoundFlag = 16;
}

public static class EventType
{
    public const int ChangeCoin = 1;
    public const int UpdateKillInfo = 4;
    public const int DinosaurEatDie = 5;
    public const int GameOver = 6;
    public const int Revive = 7;
    public const int TimeOver = 8;
    /// <summary>
    /// ControlUI and EndMoveState are both 10, so on a shared dispatcher a listener for one also
    /// hears the other when the argument types match.
    /// </summary>
    public const int ControlUI = 10;
    public const int EndMoveState = 10;
    public const int UpdateKeyNum = 11;
    public const int PlayCoinAni = 12;
}

public static class EventName
{
    public const int ChangeGameCoin = 1;
}

public static class EventID
{
    public const int NOTICE_WEAPONICON_REFRESH = 13;
}

public static class GameEvent
{
    /// <summary>
    /// ON_UPDATE_RANK shares id 1 with RefreshScore, ChangeCoin and ChangeGameCoin.
    /// </summary>
    public const int ON_UPDATE_RANK = 1;
    public const int ON_MSG = 4;
    public const int ON_MSG_DINOSAUR = 5;
    public const int ON_MY_DIE = 6;
}
