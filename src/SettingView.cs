/*
 * Binds three toggles to the music, sound and vibration flags in MyConfig. Start sets each toggle
 * from its stored flag and registers a handler that writes the new state back.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingView : ViewBase
{
    public CheckCom musicCom;
    public CheckCom soundCom;
    public CheckCom vibrateCom;

    private void Start()
    {
        musicCom.changeCheck(MyConfig.FLAG_MUSIC == SwitchType.On);
        soundCom.changeCheck(MyConfig.FLAG_SOUND == SwitchType.On);
        vibrateCom.changeCheck(MyConfig.FLAG_VIBRATE == SwitchType.On);

        musicCom.SetCallback(OnMusicClick);
        soundCom.SetCallback(OnSoundClick);
        vibrateCom.SetCallback(onVibrateClick);
    }

    ///音效开关
    public void OnSoundClick(bool check)
    {
        MyConfig.ResetFlagSound(check ? SwitchType.On : SwitchType.Off);
    }

    ///背景音乐开关
    public void OnMusicClick(bool check)
    {
        MyConfig.ResetFlagMusic(check ? SwitchType.On : SwitchType.Off);
        // Reads the flag back after writing it, then starts or stops the background track at once
        // to match.
        if (MyConfig.FLAG_MUSIC == SwitchType.On)
        {
            AudioManager.Am.PlayMusic("bgm_mountain_forest_1");
        }
        else
        {
            AudioManager.Am.StopMusic();
        }
    }

    public void onVibrateClick(bool check)
    {
        MyConfig.ResetFlagVibrate(check ? SwitchType.On : SwitchType.Off);
    }
}
