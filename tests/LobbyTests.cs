// The lobby's jobs, one short test each, played through the host.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Helpers shared by the lobby tests.
public abstract class LobbyTest : GameTest
{
    /// <summary>
    /// Turns the moment d days before now into the stamp form used by the sign-in pref, so a test
    /// can set when the player last signed in; DaysAgo(2) makes today's reward due.
    /// </summary>
    protected static string DaysAgo(int d) => Utils.DateTimeToStamp(DateTime.Now.AddDays(-d));

    // The lobby of a player past the novice games, signed in today unless the prefs say otherwise.
    protected static void Lobby(params (string, object)[] prefs)
    {
        // The prefs are saved after PastGuides and before Start, so the values a test passes are
        // in place when the game boots.
        PastGuides();
        Saved(prefs);
        Start();
    }

    /// <summary>
    /// Returns the Role on the last child of roleNode, the latest one placed there. With no
    /// children GetChild(-1) fails, so this only works after the lobby has built its role.
    /// </summary>
    protected static Role LobbyRole()
    {
        var t = UIMainCtrl.instance.roleNode.transform;
        return t.GetChild(t.childCount - 1).GetComponent<Role>();
    }

    /// <summary>
    /// Reads the sprite name on the named object's Image. The tests use it to check a switch's on
    /// or off icon and a button's weapon icon.
    /// </summary>
    protected static string Sprite(string name) => Obj(name).GetComponent<UnityEngine.UI.Image>().sprite.name;
}

public class LobbyTests : LobbyTest
{
    [Fact]
    public void Boot_picks_the_bridge_opens_the_splash_and_a_second_load_skips_the_start_up()
    {
        // Log captures everything written while the action runs. Splitting it into lines lets the
        // assertions count single events across both scene loads.
        var lines = Log(() =>
        {
            Start("Android");
            Assert.IsType<JsbAndroid>(PlatformManager.Jsb);
            var user = MyConfig.selfUser;
            LoadManager.LoadScene(LoadManager.MainSceneName);
            Do("wait 1");
            Assert.Equal("Main", SceneManager.activeScene);
            Assert.Same(user, MyConfig.selfUser);
        }).Split('\n');
        // One splash advert and one start-up report across two loads of Main, while the scene log
        // shows Main twice, means the second load skipped the start-up. The same selfUser instance
        // shows the user was not rebuilt.
        Assert.Single(lines, l => l.Contains("openAdvert(1)"));
        Assert.Single(lines, l => l.Contains("ReportData(startLoading,"));
        Assert.Equal(2, lines.Count(l => l.StartsWith("[scene] Main")));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Lobby_shows_coins_items_role_red_dots_panels_and_music()
    {
        // 500 coins, weapon 202 equipped and skins 201, 1 and 202 unlocked. No grades are saved,
        // so the upgrade rows show grade-1 costs of 50, 50 and 60.
        Lobby(("ZScore", 500), ("weaponId", 202), ("unlockSkinIds", "201,1,202"));
        Assert.Equal("500", Text("coin"));
        Assert.Equal(new[] { "X100%", "50", "X100%", "50", "X100%", "60" },
            new[] { "propAttack", "propHp", "propSpeed" }.SelectMany(p => new[] { Obj(p).transform.Find("des"), Obj(p).transform.Find("cost") })
                .Select(t => t.GetComponent<UnityEngine.UI.Text>().text));
        Assert.True(Shown("PropertyPanel") && Shown("btnSignin") && Shown("btnSkin"));
        Assert.False(Shown("signinRed") || Shown("SigninView(Clone)"));
        Assert.True(Shown("skinRed"));
        Assert.Equal(202, LobbyRole().GetWeaponModel().id);
        Assert.True(AudioManager.Am.MusicPlayer.isPlaying);
        Assert.Equal("bgm_mountain_forest_1", AudioManager.Am.MusicPlayer.clip.name);
        float y = LobbyRole().transform.eulerAngles.y;
        // Dragging 40 units left and releasing turns the role by +40 degrees around y. The check
        // allows an error of one decimal place.
        Do("drag roleRotation 0 0", "drag roleRotation -40 0", "release roleRotation");
        Assert.Equal(y + 40, LobbyRole().transform.eulerAngles.y, 1);
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Upgrade_with_coins_raises_the_grade_and_takes_its_cost()
    {
        // 110 coins pay exactly for one attack upgrade at 50 and one speed upgrade at 60. Both
        // grades go from 1 to 2, hp stays at 1, and the balance and its saved pref fall to 0.
        Lobby(("ZScore", 110));
        Do("click propAttack", "click propSpeed");
        Assert.Equal(0, MyConfig.ZScore);
        Assert.Equal("0", Text("coin"));
        Assert.Equal((2, 2, 1), (MyConfig.selfUser.grade_attack, MyConfig.selfUser.grade_speed, MyConfig.selfUser.grade_hp));
        Assert.Equal((2, 2, 0), (PlayerPrefs.GetInt("grade_attack"), PlayerPrefs.GetInt("grade_speed"), PlayerPrefs.GetInt("ZScore")));
        // The attack row now shows the grade-2 value X108%, and the speed row shows the next cost,
        // 90.
        Assert.Equal("X108%", Obj("propAttack").transform.Find("des").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("90", Obj("propSpeed").transform.Find("cost").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Sign_in_receive_gives_the_day_coins_once_a_day()
    {
        // A last sign-in two days back makes a reward due, so the sign-in view opens by itself and
        // its red dot shows.
        Lobby(("lastSiginTimer", DaysAgo(2)));
        Assert.True(Shown("SigninView(Clone)"));
        Assert.True(Shown("signinRed"));
        // Receiving leaves 300 coins, counts one day and closes the view. Reopening it shows day 1
        // claimed, day 2 not, and no claim buttons, because today's reward has been taken.
        Do("click btnSigninReceive", "wait 2");
        Assert.Equal(300, MyConfig.ZScore);
        Assert.Equal("300", Text("coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("signinCumulativeCount"));
        Assert.False(Shown("SigninView(Clone)"));
        Assert.False(Shown("signinRed"));
        Do("click btnSignin", "wait 1");
        Assert.True(Obj("day1").transform.Find("claimed").gameObject.activeSelf);
        Assert.False(Obj("day2").transform.Find("claimed").gameObject.activeSelf);
        Assert.False(Shown("btnSigninReceive") || Shown("btnSigninAd"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Skin_unlocked_with_coins_and_used_arms_the_lobby_role()
    {
        Lobby(("ZScore", 400));
        Do("click btnSkin", "wait 1");
        // Six skin items fill the list, and its height is expected to be 418.
        Assert.Equal(6, Obj("listNode").transform.childCount);
        Assert.Equal(2 * 200 + 3 + 15, Obj("listNode").GetComponent<RectTransform>().sizeDelta.y);
        // The second item is weapon 202: it shows 10% attack, costs 300 and previews its model.
        // Unlocking takes the balance from 400 to 100, and using it saves weaponId 202, arms the
        // lobby role and hides the use button.
        Do("click SkinItem(Clone)#2", "wait 0.2");
        Assert.Equal("10%", Text("attackLabel"));
        Assert.Equal("300", Text("unlockCoinLabel"));
        Assert.True(Shown("Weapon_202(Clone)"));
        Do("click btnSkinUnlock", "wait 0.2", "click btnSkinUse", "wait 0.2");
        Assert.Equal(100, MyConfig.ZScore);
        Assert.True(SkinManager.getInstance().checkIsUnlock(202));
        Assert.Equal(202, PlayerPrefs.GetInt("weaponId"));
        Assert.Equal(202, LobbyRole().GetWeaponModel().id);
        Assert.False(Shown("btnSkinUse"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Settings_toggle_and_save_music_sound_vibration()
    {
        Lobby();
        // Each click turns one setting off. GetInt defaults to 1 here, so a 0 shows the flag was
        // saved as off, not just missing.
        Do("click btnSetting", "wait 0.5", "click checkMusic", "click checkSound", "click checkVibrate");
        Assert.False(AudioManager.Am.MusicPlayer.isPlaying);
        Assert.Equal("switch_off", Sprite("checkMusic"));
        Assert.Equal((0, 0, 0), (PlayerPrefs.GetInt("FLAG_MUSIC", 1), PlayerPrefs.GetInt("FLAG_SOUND", 1), PlayerPrefs.GetInt("FLAG_VIBRATE", 1)));
        // Turning music back on restarts the player and sets FLAG_MUSIC to On while the panel is
        // still open.
        Do("click checkMusic");
        Assert.True(AudioManager.Am.MusicPlayer.isPlaying);
        Assert.Equal(SwitchType.On, MyConfig.FLAG_MUSIC);
        Do("click btnSettingClose", "wait 0.5");
        Assert.False(Shown("SettingView(Clone)"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Free_coins_by_ad_fly_into_the_coin_plane()
    {
        Lobby();
        Do("click btnFree", "wait 0.5");
        Assert.Equal("100", Text("coinText"));
        Do("click btnFreeCoinReward");
        // ZScore is already 300 right after the reward click, but the lobby coin label shows 300
        // only after the two-second fly animation, when CoinAniView is gone.
        Assert.Equal(300, MyConfig.ZScore);
        Assert.True(Shown("CoinAniView(Clone)"));
        Assert.False(Shown("FreeCoinView(Clone)"));
        Do("wait 2");
        Assert.Equal("300", Text("coin"));
        Assert.False(Shown("CoinAniView(Clone)"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Weapon_trial_by_ad_counts_and_arms_the_role()
    {
        Lobby();
        // The trial button shows skin_204. Watching its ad counts one unlock of 204, makes it the
        // trial weapon and arms the lobby role with it. The saved weaponId stays 201, so the trial
        // does not replace the owned weapon, and both weapon buttons hide.
        Assert.Equal("skin_204", Sprite("btnWeapon"));
        Do("click btnWeapon", "wait 0.2");
        Assert.Equal(1, SkinManager.getInstance().getUnlockCount(204));
        Assert.Equal(204, SkinManager.getInstance().trialWeaponId);
        Assert.Equal(204, LobbyRole().GetWeaponModel().id);
        Assert.False(Shown("btnWeapon") || Shown("btnSkin"));
        Assert.Equal(201, MyConfig.selfUser.weaponId);
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void First_game_guides_lead_through_the_trial_weapon_to_the_match()
    {
        // A plain Start with no prefs is a fresh player, so the novice guide opens with its button
        // at (-300, 100) and the hand showing.
        Start();
        var guide = Obj("NoviceView(Clone)").GetComponent<NoviceView>();
        Assert.Equal(new Vector2(-300, 100), guide.btnTf.anchoredPosition);
        Assert.True(guide.handTf.gameObject.activeSelf);
        // The mask blocks btnStart, so the click is logged as covered, and neither the game count
        // nor the scene changes.
        Assert.Contains("btnStart is covered by mask", Log(() => Do("click btnStart")));
        Assert.Equal((0, "Main"), (MyConfig.GameCount, SceneManager.activeScene));
        // The first guide step picks trial weapon 204 and moves the hand to (50, -500). The second
        // step starts the first game, counts it and loads SampleScene.
        Do("click btnNoviceTarget", "wait 1");
        Assert.Equal(204, SkinManager.getInstance().trialWeaponId);
        guide = Obj("NoviceView(Clone)").GetComponent<NoviceView>();
        Assert.Equal(new Vector2(50, -500), guide.handTf.anchoredPosition);
        Assert.True(guide.handTf.gameObject.activeSelf);
        Do("click btnNoviceTarget", "wait 1");
        Assert.Equal(1, MyConfig.GameCount);
        Assert.Equal("SampleScene", SceneManager.activeScene);
    }

    [Fact]
    public void Start_counts_the_game_and_loads_the_match_through_load()
    {
        Lobby();
        // One click saves GameCount 6, one more than the count the lobby setup starts from. It
        // then passes through the Load scene before reaching the match scene, where StageCtrl
        // exists.
        Do("click btnStart");
        Assert.Equal(6, PlayerPrefs.GetInt("GameCount"));
        Assert.Equal("Load", SceneManager.activeScene);
        Do("wait 1");
        Assert.Equal("SampleScene", SceneManager.activeScene);
        Assert.NotNull(StageCtrl.Instance);
    }
}
