// 开关 (PlayerPrefs 存 int)
public enum SwitchType { Off = 0, On = 1 }

// 皮肤类型 (skins.skin_type)
public enum SkinType { Weapon = 1, Role = 2 }

// 皮肤稀有度 (skins.rarity_type)
public enum SkinStar { White = 1, Blue = 2, Purple = 3, Orange = 4 }

// 皮肤解锁方式 (skins.unlock_type)
public enum SkinUnlockType { DefaultAllowed = 1, GoldUnlock = 2, VideoUnlock = 3, SigninUnlock = 4 }

// 恐龙类型 (dinosaur.type): Small 定时出现, Max 由 DinosaurTrigger 区域召唤
public enum DinosaurType { Small = 1, Max = 2 }

// buff 掉落来源 (buff.type)
public enum BuffModelType { Role = 1, Dinosaur = 2 }

// AI 类型 (ai.ai_type)
public enum AIType { Exp = 1, Timid = 2, Brave = 3 }

public enum GrowType { Attack = 1, Hp = 2, Speed = 3 }

// 小游戏平台和编辑器走 JsbBase
public enum PlatformType { WXMinGame, TTMinGame, OppoMinGame, VivoMinGame, QQMinGame, BaiDuMinGame, Android, IOS }

// 广告类型 (传给原生层的数字)
public enum AdvertType { OpenScreen = 1, ExcitationVideo = 2, NativeInsert = 3 }

public enum DataReportEventId
{
    startLoading, loadScene, loadInterface, gameStart, gameComplete,
    actUpClick, actUp, hpUpClick, hpUp, speedUpClick, speedUp,
    skinClick, skin, skinTryClick, skinTry, purpleClick, purple,
    signinClick, signin, freeCoinClick, freeCoin, revivalClick, revival, reward
}

// 材质渲染模式 (_Mode)
public enum RenderingMode { Opaque = 0, Cutout = 1, Fade = 2, Transparent = 3 }

// 对局状态: Ready 等待摇杆开始
public enum GameState { Ready, Game, GameOver }
