/*
 * Checks the platform bridges, native messaging, ads, analytics reports, the phone input validator
 * and several standalone components in the lobby. Two local JsbBase subclasses stand in for device
 * bridges. One never answers an ad request itself, and the other records every report sent to it.
 * Lobby applies saved preferences and starts a chosen platform, and most facts then either swap
 * PlatformManager.Jsb or attach components to named objects with add commands. Log captures the
 * output of an action so that native calls can be checked as text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlatformRuleTests : GameTest
{
    // A device bridge: the ad's answer comes later, as a native message.
    class NativeJsb : JsbBase
    {
        /// <summary>
        /// Ignoring the request leaves the ad result to a later native message.
        /// </summary>
        public override void openAdvert(AdvertType type) { }
    }

    // A bridge that keeps the reports it is sent.
    class ReportJsb : JsbBase
    {
        public List<string> reports = new List<string>();
        public override void CallJsb(string javaFuncName, string args) => reports.Add(javaFuncName + " " + args);
    }

    static void Lobby(string platform = null, params (string, object)[] prefs)
    {
        PastGuides();
        Saved(prefs);
        Start(platform);
    }

    /// <summary>
    /// Runs the command while capturing the log and returns the last line that starts with "text:",
    /// which holds the field's text and caret after typing.
    /// </summary>
    static string Typed(string command) => Log(() => Do(command)).Split('\n').Last(l => l.StartsWith("text:")).Trim();

    [Fact]
    public void Phone_validator_closes_the_area_code_adds_the_dash_and_rejects_non_digits()
    {
        // Only digits are kept, and at most ten of them. After three digits the validator writes
        // ") " to close the area code, and after six it adds a dash. The caret always sits at the
        // end, so 1a2b3(4)-5 keeps 12345 and gives "(123) 45" with the caret at 8.
        Assert.Equal("text: \"(123) \" caret: 6", Typed("type phone 123"));
        Assert.Equal("text: \"(123) 456-\" caret: 10", Typed("type phone 123456"));
        Assert.Equal("text: \"(123) 45\" caret: 8", Typed("type phone 1a2b3(4)-5"));
        Assert.Equal("text: \"\" caret: 0", Typed("type phone +x"));
        Assert.Equal("text: \"(123) 456-7890\" caret: 14", Typed("type phone 123456789012"));
    }

    [Fact]
    public void Ad_failure_and_success_reach_the_caller_once_and_the_handler_unregisters_itself()
    {
        Lobby();
        PlatformManager.Jsb = new TestJsb { fail = true };
        Do("click btnFree", "click btnFreeCoinReward");
        Assert.True(Shown("adFail"));
        Assert.False(Shown("noAd"));
        Assert.Equal("广告播放失败，未获得奖励", Text("adFail"));
        // This late completion event must not pay, so the coin total stays at 200.
        EventDispatcher.GameEvent.DispatchEvent(Event.advertComplate, "2,1");
        Assert.Equal(200, MyConfig.ZScore);

        PlatformManager.Jsb = new JsbBase();
        Do("click btnAdTipClose", "click btnFreeCoinReward", "wait 3");
        // A successful ad pays 100 coins once and closes the view. Repeating the same event pays
        // nothing, which shows the handler was removed after its first call.
        Assert.Equal(300, MyConfig.ZScore);
        Assert.False(Shown("FreeCoinView(Clone)"));
        EventDispatcher.GameEvent.DispatchEvent(Event.advertComplate, "2,1");
        Assert.Equal(300, MyConfig.ZScore);
    }

    [Fact]
    public void Each_platform_gets_its_bridge()
    {
        foreach (PlatformType p in Enum.GetValues(typeof(PlatformType)))
        {
            PlatformManager.init(p);
            // Android maps to JsbAndroid, IOS maps to JsbIos, and every other platform maps to
            // JsbBase.
            var want = p == PlatformType.Android ? typeof(JsbAndroid) : p == PlatformType.IOS ? typeof(JsbIos) : typeof(JsbBase);
            Assert.Equal((p, want), (PlatformManager.platform, PlatformManager.Jsb.GetType()));
        }
    }

    [Fact]
    public void Android_asks_the_activity_for_a_video_and_without_one_shows_the_no_ad_tip()
    {
        Lobby("Android");
        string log = Log(() => Do("click btnFree", "click btnFreeCoinReward"));
        Assert.Contains("[android] activity.getIsCachedVideo()", log);
        Assert.DoesNotContain("openAdvert(2)", log);
        Assert.True(Shown("noAd"));
        Assert.False(Shown("adFail"));
        Assert.Equal("暂无广告，请稍后再试", Text("noAd"));
        Assert.Equal(200, MyConfig.ZScore);
        Assert.Contains("[android] activity.openVibrate(500)", Log(() => PlatformManager.Jsb.openVibrateLong()));
    }

    [Fact]
    public void Android_with_a_video_cached_pays_free_coins_only_when_the_device_answers_watched()
    {
        Lobby("Android");
        // This flag is static, so the finally block clears it to keep the other tests from seeing
        // a cached video.
        UnityEngine.AndroidJavaObject.videoCached = true;
        try
        {
            Assert.Contains("[android] activity.openAdvert(2)", Log(() => Do("click btnFree", "click btnFreeCoinReward", "wait 1")));
            Assert.Equal(200, MyConfig.ZScore);
            // The last field of the native message decides the outcome: 0 shows the failure tip
            // and pays nothing, and 1 pays 100 coins.
            Do("send EventGlobal CallEvent 15,2,0");
            Assert.True(Shown("adFail"));
            Assert.Equal(200, MyConfig.ZScore);
            Do("click btnAdTipClose", "click btnFreeCoinReward", "send EventGlobal CallEvent 15,2,1");
            Assert.Equal(300, MyConfig.ZScore);
        }
        finally { UnityEngine.AndroidJavaObject.videoCached = false; }
    }

    [Fact]
    public void Reports_name_the_event_the_new_user_flag_the_time_and_the_level()
    {
        Lobby();
        var jsb = new ReportJsb();
        PlatformManager.Jsb = jsb;
        Do("click btnStart", "wait 3", "click btnTrialClose", "drag joystick 0 80", "wait 0.5", "release joystick");
        // The first report must be loadScene with the new-user flag and an integer time. The
        // gameStart report must carry level 6.
        Assert.Matches(@"^ReportData loadScene,isNew\|True,ConsumptionTime\|int\|\d+$", jsb.reports[0]);
        Assert.Contains("ReportData gameStart,isNew|True,curLevel|int|6", jsb.reports);
    }

    [Fact]
    public void A_user_first_seen_two_days_ago_is_reported_as_not_new()
    {
        // A first-login stamp from two days ago makes the startLoading and loadInterface reports
        // say isNew False.
        string log = Log(() => Lobby("Android", ("FirstLoginTime", Utils.DateTimeToStamp(DateTime.Now.AddDays(-2)))));
        Assert.Contains("[android] activity.ReportData(startLoading,isNew|False)", log);
        Assert.Contains("[android] activity.ReportData(loadInterface,isNew|False,ConsumptionTime|int|", log);
    }

    [Fact]
    public void EventGlobal_splits_the_id_from_the_arguments()
    {
        Lobby();
        var got = new List<string>();
        EventDispatcher.GameEvent.Regist<string>(99, got.Add);
        Do("add native EventGlobal", "send native CallEvent 99,a,b,c", "send native CallEvent 99");
        // Everything after the first comma is passed to the handler as one string. A message with
        // only an id passes an empty string.
        Assert.Equal(new[] { "a,b,c", "" }, got);
    }

    [Fact]
    public void TimeMove_runs_each_leg_in_its_time_and_stops_on_the_last_point()
    {
        Lobby();
        Do("add plane TimeMove");
        var plane = Obj("plane").transform;
        // The first leg runs from the start position to z 10 in 1 second, so the plane is at z 5
        // halfway through. The second leg climbs to y 6 in 2 seconds, so it is at y 3 after one
        // second. The plane then stays on the last point.
        plane.GetComponent<TimeMove>().StartMove(new[] { new Vector3(0, 0, 10), new Vector3(0, 6, 10) }, new[] { 1f, 2f });
        Do("wait 0.5");
        Assert.Equal(5f, plane.position.z, 1);
        Do("wait 0.5");
        Assert.Equal(new Vector3(0, 0, 10), plane.position);
        Do("wait 1");
        Assert.Equal(3f, plane.position.y, 1);
        Do("wait 3");
        Assert.Equal(new Vector3(0, 6, 10), plane.position);
    }

    [Fact]
    public void RippleAni_bobs_between_its_two_points()
    {
        Lobby();
        Do("add prop RippleAni");
        var prop = Obj("prop").transform;
        prop.position = new Vector3(2, 0.5f, 3);
        prop.GetComponent<RippleAni>().Play(new Vector3(2, 0.5f, 3), new Vector3(2, 1, 3), 0.5f);
        var ys = new List<float>();
        // Ninety steps of 0.034 seconds span about 3 seconds. The peak must land near step 30 at y
        // 1, then the prop falls back to 0.5 and is rising again by the end, with x and z
        // unchanged.
        for (int i = 0; i < 90; i++) { Do("wait 0.034"); ys.Add(prop.position.y); }
        int top = ys.IndexOf(ys.Max());
        Assert.InRange(top, 29, 31);
        Assert.Equal(1f, ys[top], 3);
        Assert.Equal(0.5f, ys.Skip(top).Min(), 3);
        Assert.True(ys[top + 10] < 1 && ys[89] > ys[85]);
        Assert.Equal((2f, 3f), (prop.position.x, prop.position.z));
    }

    [Fact]
    public void SmoothFollow_settles_behind_and_above_its_target_and_turns_with_it()
    {
        Lobby();
        Do("add MainCamera SmoothFollow target=roleNode distance=6 height=3", "wait 4");
        var cam = Obj("MainCamera").transform;
        // With distance 6 and height 3, the camera settles at (0, 3, -6) and looks down at the
        // target. After the target turns 90 degrees, the camera moves behind it to (-6, 3, 0).
        Assert.True(Vector3.Distance(cam.position, new Vector3(0, 3, -6)) < 0.05f);
        Assert.True(Vector3.Distance(cam.forward, new Vector3(0, -3, 6).normalized) < 1e-3f);
        Obj("roleNode").transform.rotation = Quaternion.Euler(0, 90, 0);
        Do("wait 4");
        Assert.True(Vector3.Distance(cam.position, new Vector3(-6, 3, 0)) < 0.05f);
    }

    [Fact]
    public void Flags_off_keep_music_buttons_and_3d_sounds_silent()
    {
        // With both flags at 0, the music does not start and neither a one-shot sound nor a 3D
        // source plays.
        Lobby(null, ("FLAG_MUSIC", 0), ("FLAG_SOUND", 0));
        Assert.False(AudioManager.Am.MusicPlayer.isPlaying);
        Do("click btnSetting", "add speaker AudioSource", "add speaker Audio3DCom");
        Assert.Null(AudioManager.Am.SoundPlayer.lastOneShot);
        Assert.False(Obj("speaker").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void Animation_events_reach_their_callbacks_and_a_window_without_animator_inits_quietly()
    {
        Lobby();
        Do("add dino Animator clips=[\"Die:1:PlayOver@1\",\"Move=1:0.5:Pace@0.25\"]", "add dino AnimatorPlayCallBack");
        var dino = Obj("dino");
        int paces = 0, over = 0;
        dino.GetComponent<AnimatorPlayCallBack>().SetPaceCallBack(() => paces++);
        dino.GetComponent<AnimatorPlayCallBack>().SetCallBack(() => over++);
        dino.GetComponent<Animator>().SetInteger("Move", 1);
        Do("wait 1");
        dino.GetComponent<Animator>().SetTrigger("Die");
        Do("wait 1.1");
        // One second of Move must fire the pace callback twice, and Die must fire the finish
        // callback once.
        Assert.Equal((2, 1), (paces, over));
        // A window without an Animator must still initialise, with no exceptions raised.
        Do("add win ClosableWindowCtrl", "send win Init");
        Assert.True(Shown("win"));
        Assert.Equal(0, Engine.exceptions);
    }
}
