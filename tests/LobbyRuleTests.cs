// The lobby's rules: sign-in days, skin unlocks and red dots, upgrades, the trial weapon, guides,
// the coin event and the ad round trip's success and failure paths.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyRuleTests : LobbyTest
{
    /// <summary>
    /// Reads the claimed mark's own active flag, so a day counts as claimed even while its item is
    /// hidden.
    /// </summary>
    static bool Claimed(int day) => Obj("day" + day).transform.Find("claimed").gameObject.activeSelf;
    static string Label(string item, string child) => Obj(item).transform.Find(child).GetComponent<UnityEngine.UI.Text>().text;
    /// <summary>
    /// activeSelf reads the child's own flag, independent of whether its parent is shown.
    /// </summary>
    static bool ChildShown(string item, string child) => Obj(item).transform.Find(child).gameObject.activeSelf;

    [Fact]
    public void Signin_on_a_new_day_by_ad_gives_day_seven_twice_with_its_skin_and_wraps()
    {
        // A stamp one minute before today's midnight means the last sign-in was yesterday, and a
        // count of 6 makes today day seven.
        Lobby(("lastSiginTimer", Utils.DateTimeToStamp(DateTime.Today.AddMinutes(-1))), ("signinCumulativeCount", 6));
        Assert.True(Claimed(6));
        Assert.False(Claimed(7));
        Do("click btnSigninAd", "wait 2");
        // From 200 coins the ad doubles day seven's 500: 200 + 500 × 2 = 1200.
        Assert.Equal(200 + 500 * 2, MyConfig.ZScore);
        Assert.True(SkinManager.getInstance().checkIsUnlock(206));
        Assert.Contains("206", PlayerPrefs.GetString("unlockSkinIds"));
        Assert.Equal(7, PlayerPrefs.GetInt("signinCumulativeCount"));
        // The saved cumulative count reaches 7 while getSigninCount already reads 1, so the next
        // claim starts the seven days over.
        Assert.Equal(1, SigninManager.getInstance().getSigninCount());
        Assert.True(SigninManager.getInstance().getIsSignin());
        Assert.False(Shown("signinRed") || Shown("SigninView(Clone)"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Signin_receive_on_day_seven_gives_its_skin()
    {
        Lobby(("lastSiginTimer", DaysAgo(1)), ("signinCumulativeCount", 6));
        Do("click btnSigninReceive", "wait 2");
        Assert.Equal(200 + 500, MyConfig.ZScore);
        // Claiming without an ad pays day seven's 500 once, 200 + 500 = 700, and appends skin 206
        // to the saved unlock list.
        Assert.Equal("201,1,206", PlayerPrefs.GetString("unlockSkinIds"));
    }

    [Fact]
    public void Signin_ad_fail_or_no_ad_claims_nothing()
    {
        Lobby(("lastSiginTimer", DaysAgo(1)));
        PlatformManager.Jsb = new TestJsb { fail = true };
        Do("click btnSigninAd", "wait 0.2");
        // A failed ad shows only the failure tip, an uncached one only the no-ad tip; neither pays
        // or counts a day.
        Assert.True(Shown("adFail") && !Shown("noAd"));
        Do("click btnAdTipClose", "wait 0.2");
        PlatformManager.Jsb = new TestJsb { cached = false };
        Do("click btnSigninAd", "wait 0.2");
        Assert.True(Shown("noAd") && !Shown("adFail"));
        Assert.Equal(200, MyConfig.ZScore);
        Assert.Equal(0, SigninManager.getInstance().signinCumulativeCount);
        // After both failures the sign-in view and its red dot are still up, ready for another
        // try.
        Assert.True(Shown("SigninView(Clone)") && Shown("signinRed"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Signin_hint_shows_once_and_any_click_closes_it()
    {
        Saved(("GameCount", 2));
        Start();
        var hint = Obj("NoviceView(Clone)").GetComponent<NoviceView>();
        // The sign-in hint has no mask and only a pointing hand, so any click reaches the lobby
        // below.
        Assert.False(hint.maskBG.gameObject.activeSelf);
        Assert.True(hint.handTf.gameObject.activeSelf);
        Do("click btnSigninReceive", "wait 0.1");
        Assert.False(Shown("NoviceView(Clone)"));
        Assert.Equal(300, MyConfig.ZScore);
        // SigninShowNovice is saved as 1 by the claim, so reopening the sign-in view shows no hint
        // again.
        Assert.Equal(1, PlayerPrefs.GetInt("SigninShowNovice"));
        Do("wait 1", "click btnSignin", "wait 1");
        Assert.True(Shown("SigninView(Clone)"));
        Assert.False(Shown("NoviceView(Clone)"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Upgrade_short_of_coins_goes_by_ad_or_shows_the_ad_tips()
    {
        Lobby(("ZScore", 10));
        // With 10 coins the hp upgrade cannot be paid, so the item shows the ad icon and neither
        // the coin icon nor the red dot.
        Assert.True(ChildShown("propHp", "adIcon") && !ChildShown("propHp", "coinIcon") && !ChildShown("propHp", "red"));
        PlatformManager.Jsb = new TestJsb { fail = true };
        Do("click propHp", "wait 0.2");
        Assert.True(Shown("adFail"));
        Do("click btnAdTipClose");
        PlatformManager.Jsb = new TestJsb { cached = false };
        Do("click propHp", "wait 0.2");
        Assert.True(Shown("noAd"));
        Do("click btnAdTipClose");
        Assert.Equal(1, MyConfig.selfUser.grade_hp);
        PlatformManager.Jsb = new TestJsb();
        Do("click propHp", "wait 0.2");
        // A successful ad raises hp from grade 1 to 2 and saves it, and the coins stay at 10.
        Assert.Equal((2, 2, 10), (MyConfig.selfUser.grade_hp, PlayerPrefs.GetInt("grade_hp"), MyConfig.ZScore));
        // The item shows the new grade.
        Assert.Equal("X108%", Label("propHp", "des"));
        // The cost shown is that of the next upgrade.
        Assert.Equal("80", Label("propHp", "cost"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Coins_added_with_send_refresh_the_coin_plane_the_items_and_the_skin_dot()
    {
        Lobby(("ZScore", 40));
        Assert.False(ChildShown("propAttack", "red") || Shown("skinRed"));
        // Adding 260 to 40 makes 300, which is enough for an attack upgrade and for a skin, so
        // their dots appear.
        MyConfig.AddScore(260, true);
        Assert.Equal("300", Text("coin"));
        Assert.True(ChildShown("propAttack", "red") && ChildShown("propAttack", "coinIcon") && !ChildShown("propAttack", "adIcon"));
        Assert.True(Shown("skinRed"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Skin_short_of_coins_offers_free_coins_then_unlocks()
    {
        Lobby(("ZScore", 250));
        // With 250 coins skin item #2 cannot be bought, so its unlock opens the free coin offer
        // and nothing is unlocked.
        Do("click btnSkin", "wait 1", "click SkinItem(Clone)#2", "click btnSkinUnlock", "wait 0.2");
        Assert.True(Shown("FreeCoinView(Clone)"));
        Assert.False(SkinManager.getInstance().checkIsUnlock(202));
        Do("click btnFreeCoinReward", "wait 0.2");
        // The free coin reward adds 100: 250 + 100 = 350, enough for skin #2, so the weapon dot
        // shows.
        Assert.Equal(350, MyConfig.ZScore);
        Assert.False(Shown("FreeCoinView(Clone)"));
        Assert.True(Shown("weaponRed"));
        Do("click btnSkinUnlock", "wait 0.2");
        // Unlocking takes 300, leaving 350 − 300 = 50, and the dot goes out since nothing else is
        // affordable.
        Assert.Equal(50, MyConfig.ZScore);
        Assert.True(Shown("btnSkinUse") && !Shown("btnSkinUnlock") && !Shown("weaponRed"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Skin_unlocks_after_its_count_of_ads_a_failed_ad_not_counting()
    {
        Lobby();
        Do("click btnSkin", "wait 1", "click SkinItem(Clone)#4", "wait 0.2");
        Assert.True(Shown("btnSkinAd") && !Shown("btnSkinUnlock") && !Shown("btnSkinUse"));
        // Skin #4 is unlocked by ads only; its label counts watched ads against the 3 it needs.
        Assert.Equal("0/3", Text("adLabel"));
        Do("click btnSkinAd", "click btnSkinAd");
        Assert.Equal("2/3", Text("adLabel"));
        PlatformManager.Jsb = new TestJsb { fail = true };
        Do("click btnSkinAd", "wait 0.2", "click btnAdTipClose");
        // The failed ad leaves the count at 2, so the next success is the third and unlocks the
        // skin.
        Assert.Equal(2, SkinManager.getInstance().getUnlockCount(204));
        PlatformManager.Jsb = new TestJsb();
        Do("click btnSkinAd", "wait 0.2");
        Assert.True(SkinManager.getInstance().checkIsUnlock(204));
        Assert.True(Shown("btnSkinUse") && !Shown("btnSkinAd"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Role_skin_red_dots_follow_what_can_be_bought_and_use_changes_the_lobby_role()
    {
        Lobby(("ZScore", 500));
        Do("click btnSkin", "wait 1");
        Assert.True(Shown("weaponRed"));
        // With 500 coins two skin dots are active at once, and among the items only the affordable
        // #2 has its own dot.
        Assert.Equal(2, Engine.Objects.Count(g => g.name == "skinRed" && g.activeInHierarchy));
        Assert.True(Obj("SkinItem(Clone)#2").transform.Find("red").gameObject.activeSelf);
        Assert.False(Obj("SkinItem(Clone)#3").transform.Find("red").gameObject.activeSelf);
        Do("click checkSkin", "wait 0.2");
        // checkSkin switches the list to role skins; the attack label then reads 12.
        Assert.Equal("12", Text("attackLabel"));
        Do("click SkinItem(Clone)#2", "wait 0.2");
        // Selecting #2 only previews Role_2 in the lobby; its dot stays until it is bought.
        Assert.True(Obj("SkinItem(Clone)#2").transform.Find("red").gameObject.activeSelf);
        Assert.True(Shown("Role_2(Clone)"));
        Do("click btnSkinUnlock", "wait 0.2");
        Assert.False(Obj("SkinItem(Clone)#2").transform.Find("red").gameObject.activeSelf);
        Assert.False(Shown("weaponRed") || Shown("skinRed"));
        Do("click btnSkinUse", "wait 0.2");
        Assert.Equal(2, PlayerPrefs.GetInt("roleId"));
        Assert.Equal("Role_2(Clone)", LobbyRole().name);
        // Using the role skin changes the lobby role and saves roleId 2, while the role keeps
        // weapon 201.
        Assert.Equal(201, LobbyRole().GetWeaponModel().id);
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Trial_ad_unlocks_at_its_count_and_the_next_lobby_offers_the_next_purple()
    {
        // A saved ad count of 2 for skin 204 means one more trial ad reaches its count.
        Lobby(("skin_unlock_count_204", 2));
        Do("click btnWeapon", "wait 0.2");
        // That ad both unlocks 204 and makes it the trial weapon.
        Assert.True(SkinManager.getInstance().checkIsUnlock(204));
        Assert.Equal(204, SkinManager.getInstance().trialWeaponId);
        LoadManager.LoadScene(LoadManager.MainSceneName);
        Do("wait 1");
        // Reloading the main scene shows that the weapon button now offers skin 205.
        Assert.Equal("skin_205", Sprite("btnWeapon"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Trial_ad_fail_gives_nothing_and_skip_gives_the_trial_without_count()
    {
        Lobby();
        PlatformManager.Jsb = new TestJsb { fail = true };
        Do("click btnWeapon", "wait 0.2");
        Assert.True(Shown("adFail"));
        // A failed trial ad sets no trial weapon (-1) and leaves the weapon button offered.
        Assert.Equal(-1, SkinManager.getInstance().trialWeaponId);
        Assert.True(Shown("btnWeapon"));
        Do("click btnAdTipClose", "click btnSkip", "wait 0.2");
        Assert.Equal(204, SkinManager.getInstance().trialWeaponId);
        // Skip gives 204 as the trial weapon with its ad count still 0 and hides the button.
        Assert.Equal(0, SkinManager.getInstance().getUnlockCount(204));
        Assert.False(Shown("btnWeapon"));
        Assert.Equal(204, LobbyRole().GetWeaponModel().id);
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Saved_music_off_keeps_the_lobby_quiet_and_the_settings_show_it()
    {
        // Music and vibration are saved off while sound keeps its default on, as the three switch
        // sprites show.
        Lobby(("FLAG_MUSIC", 0), ("FLAG_VIBRATE", 0));
        Assert.False(AudioManager.Am.MusicPlayer.isPlaying);
        Do("click btnSetting", "wait 0.5");
        Assert.Equal(("switch_off", "switch_on", "switch_off"), (Sprite("checkMusic"), Sprite("checkSound"), Sprite("checkVibrate")));
        Do("click checkMusic");
        Assert.True(AudioManager.Am.MusicPlayer.isPlaying);
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Property_guide_in_the_second_game_upgrades_attack()
    {
        Saved(("GameCount", 1));
        Start();
        // In the second game the property guide points its target button at (-220, -300), over the
        // attack upgrade.
        Assert.Equal(new Vector2(-220, -300), Obj("NoviceView(Clone)").GetComponent<NoviceView>().btnTf.anchoredPosition);
        Do("click btnNoviceTarget", "wait 0.2");
        // The guided click upgrades attack to grade 2 and spends 50: 200 − 50 = 150.
        Assert.Equal((2, 150), (MyConfig.selfUser.grade_attack, MyConfig.ZScore));
        Assert.False(Shown("NoviceView(Clone)"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Skin_guide_in_the_fourth_game_is_compulsory_and_opens_the_skins()
    {
        Lobby(("GameCount", 3));
        // In the fourth game the skin guide appears after the coin plane is clicked; its target
        // opens the skin view.
        Do("click CoinPlane", "wait 0.5");
        Assert.True(Shown("NoviceView(Clone)"));
        Do("click btnNoviceTarget", "wait 1");
        Assert.False(Shown("NoviceView(Clone)"));
        Assert.True(Shown("SkinView(Clone)"));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Ad_round_trip_after_a_failure_pays_once_and_ignores_stray_answers()
    {
        Lobby();
        PlatformManager.Jsb = new TestJsb { fail = true };
        Do("click btnFree", "wait 0.5", "click btnFreeCoinReward", "wait 0.2");
        Assert.True(Shown("adFail") && Shown("FreeCoinView(Clone)"));
        // A stray success answer for type 2 arriving while the failure tip is up pays nothing.
        EventDispatcher.GameEvent.DispatchEvent(Event.advertComplate, "2,1");
        Assert.Equal(200, MyConfig.ZScore);
        PlatformManager.Jsb = new TestJsb();
        Do("click btnAdTipClose", "click btnFreeCoinReward", "wait 2");
        // The retried ad pays its 100 once: 200 + 100 = 300, and the coin label follows.
        Assert.Equal(300, MyConfig.ZScore);
        Assert.Equal("300", Text("coin"));
        PlatformManager.Jsb = new TestJsb { cached = false };
        Do("click btnFree", "wait 0.5", "click btnFreeCoinReward", "wait 0.2");
        Assert.True(Shown("noAd"));
        Do("click btnAdTipClose", "click btnFreeCoinClose", "wait 0.2");
        Assert.False(Shown("FreeCoinView(Clone)"));
        // An uncached ad shows the no-ad tip, and closing the offer leaves the coins at 300.
        Assert.Equal(300, MyConfig.ZScore);
        Assert.Equal(0, Engine.exceptions);
    }
}
