/*
 * Global static game settings and progress, persisted through PlayerPrefs. initFlag loads the
 * user, key count, switches, counters and first-login time, while initLocationConfig sets the
 * config and the score. Each Add or Reset method updates a field and saves it straight away, and
 * some also dispatch events so views can refresh.
 */
using System;
using UnityEngine;

public class MyConfig
{
    

    public static String ColliderTagObs = "Obstacle";
    public static String ColliderTagRole = "Role";
    public static String ColliderTagDinosaur = "Dinosaur";

    public static UserModel selfUser;

    /// <summary>
    /// Holds this value until initLocationConfig loads either the saved score or the config's
    /// InitialScore.
    /// </summary>
    public static int ZScore = 100;

    private static String ZScoreKey = "ZScore";
    
    private static String ZKeyKey = "KeyNum";
    public static int keyNum = 0;

    public static String PrefabDir = "Prefab/";

    public static ConfigModel config;

    public static String AudioDir = "Audio/";

    public static String UIDir = "UI/";

    public static SwitchType FLAG_SOUND = SwitchType.On;

    public static SwitchType FLAG_MUSIC = SwitchType.On;

    public static SwitchType FLAG_VIBRATE = SwitchType.On;
    
    public static int WinningStreakCount = 0;

    public static int WinCount = 0;

    public static int GameCount = 0;

    public static bool IsStartGame = false;

    public static DateTime FirstLoginTime;
    public static DateTime curTime;

    /// <summary>
    /// Each stored key overrides its default only when present, so a first run keeps the field
    /// initializers.
    /// </summary>
    public static void initFlag()
    {
        selfUser = new UserModel();
        selfUser.initData();
        
        if (PlayerPrefs.HasKey(ZKeyKey))
        {
            keyNum = PlayerPrefs.GetInt(ZKeyKey);
        }
        

        if (PlayerPrefs.HasKey("FLAG_SOUND"))
        {
            FLAG_SOUND = (SwitchType)PlayerPrefs.GetInt("FLAG_SOUND");
        }
        
        if (PlayerPrefs.HasKey("FLAG_MUSIC"))
        {
            FLAG_MUSIC = (SwitchType)PlayerPrefs.GetInt("FLAG_MUSIC");
        }
        
        if (PlayerPrefs.HasKey("FLAG_VIBRATE"))
        {
            FLAG_VIBRATE = (SwitchType)PlayerPrefs.GetInt("FLAG_VIBRATE");
        }
        
        if (PlayerPrefs.HasKey("WinningStreakCount"))
        {
            WinningStreakCount = PlayerPrefs.GetInt("WinningStreakCount");
        }
        
        if (PlayerPrefs.HasKey("WinCount"))
        {
            WinCount = PlayerPrefs.GetInt("WinCount");
        }
        
        if (PlayerPrefs.HasKey("GameCount"))
        {
            GameCount = PlayerPrefs.GetInt("GameCount");
        }

        // The first run records the current time, so later runs read back the same first-login
        // moment.
        if (PlayerPrefs.HasKey("FirstLoginTime"))
        {
            FirstLoginTime = Utils.StampToDateTime(PlayerPrefs.GetString("FirstLoginTime"));
        }
        else
        {
            FirstLoginTime = DateTime.Now;
            PlayerPrefs.SetString("FirstLoginTime", Utils.DateTimeToStamp(FirstLoginTime));
            
            
        }
        
        
    }
    

    /// <summary>
    /// A user counts as new only while fewer than 86400000 stamp units have passed since first
    /// login and the day of the month is still the same. For example, a first login late on the 5th
    /// checked early on the 6th returns false even if the first check passes.
    /// </summary>
    public static bool GetIsNewUser()
    {
        if ((long.Parse(Utils.DateTimeToStamp(DateTime.Now)) - long.Parse(Utils.DateTimeToStamp(FirstLoginTime))) >= 86400000)
        {
            return false;
        }
        else
        {
            if (DateTime.Now.Day != FirstLoginTime.Day)
            {
                return false;
            }
            return true;
        }
        
    }
    
    /// <summary>
    /// Computes the stamp difference from the previous curTime before overwriting it, then returns
    /// it divided by 1000 and truncated, e.g. 2500 becomes 2.
    /// </summary>
    public static int ResetCurTime()
    {
        long timeDiff = long.Parse(Utils.DateTimeToStamp(DateTime.Now)) - long.Parse(Utils.DateTimeToStamp(curTime));
        curTime = DateTime.Now;
        return (int)(timeDiff / 1000);
        
    }

    public static void initLocationConfig(ConfigModel configModel)
    {
        config = configModel;
        // A saved score wins over config.InitialScore, which is used only before any score has
        // been saved.
        if (PlayerPrefs.HasKey(ZScoreKey))
        {
            ZScore = PlayerPrefs.GetInt(ZScoreKey);
        }
        else
        {
            ZScore = config.InitialScore;
        }

        
    }

    public static void AddScore(int score,bool send = false)
    {
        ZScore+=score;
        PlayerPrefs.SetInt(ZScoreKey, ZScore);
        // The score is saved every time; RefreshScore is dispatched only when send is true.
        if (send)
        {
            EventDispatcher.GameEvent.DispatchEvent(Event.RefreshScore);
        }
        
    }

    public static void AddKeyNum(int num)
    {
        keyNum += num;
        
        // Caps the count at 3 with no lower bound, e.g. 2 + 2 gives 3; the capped value is saved
        // and sent with RefreshKeyNum.
        if (keyNum >= 3)
        {
            keyNum = 3;
        }
        PlayerPrefs.SetInt(ZKeyKey, keyNum);
        EventDispatcher.GameEvent.DispatchEvent(Event.RefreshKeyNum, keyNum);
       
        
    }

    public static void ResetFlagSound(SwitchType flag)
    {
        PlayerPrefs.SetInt("FLAG_SOUND",(int)flag);
        FLAG_SOUND = flag;
        // Only the sound switch raises an event, which Audio3DCom handles to play or stop; the
        // music and vibrate switches just save.
        EventDispatcher.GameEvent.DispatchEvent(Event.ChangeSoundFlag);
    }
    
    public static void ResetFlagVibrate(SwitchType flag)
    {
        PlayerPrefs.SetInt("FLAG_VIBRATE",(int)flag);
        FLAG_VIBRATE = flag;
    }
    
    public static void ResetFlagMusic(SwitchType flag)
    {
        PlayerPrefs.SetInt("FLAG_MUSIC",(int)flag);
        FLAG_MUSIC = flag;
    }

    public static void AddWinCount(int c)
    {
        WinCount += c;
        PlayerPrefs.SetInt("WinCount", WinCount);
    }
    
    public static void ClearWinningStreakCount()
    {
        WinningStreakCount = 0;
        PlayerPrefs.SetInt("WinningStreakCount", 0);
    }
    
    public static void AddWinningStreakCount(int c)
    {
        WinningStreakCount += c;
        PlayerPrefs.SetInt("WinningStreakCount", WinningStreakCount);
    }
    
    public static void AddGameCount(int c)
    {
        GameCount += c;
        PlayerPrefs.SetInt("GameCount", GameCount);
    }
    
    
}
