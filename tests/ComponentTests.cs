/*
 * Drives the game's components through the host's text commands and checks what they do: camera
 * follow and shake, the aircraft, bobbing props and world labels during a match, lobby music and
 * sounds under the sound flag, the FPS counter, the Android bridge's reports and an ad answer
 * arriving as a native message, the input validators, Benchmark03's spawned labels, and a window
 * controller with Paths and DestroyAll. Match saves the past-guides progress, starts on an
 * optional platform, swaps in a bridge and presses start. The other tests save a game count of 5
 * and a sign-in stamp of now before starting.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class ComponentTests : GameTest
{
    // An Android device that has a video cached; its answer comes back as a native message.
    class CachedAndroid : JsbAndroid { public override bool getIsCachedVideo() => true; }

    /// <summary>
    /// The prefs must be saved before Start, which reads them; the bridge is swapped in after Start
    /// but before the start button, so the match's calls go through it.
    /// </summary>
    static void Match(string platform = null, JsbBase jsb = null)
    {
        PastGuides();
        Start(platform);
        if (jsb != null) PlatformManager.Jsb = jsb;
        Do("click btnStart", "wait 3");
    }

    [Fact]
    public void Camera_follows_the_role_and_shakes_the_aircraft_flies_in_props_bob_labels_face_the_camera()
    {
        Match();
        Transform cam = Obj("MainCamera").transform, plane = Obj("aircraft").transform;
        var prop = Engine.Objects.First(g => g.GetComponent<RippleAni>() != null).transform;
        // Closes the trial offer, holds the joystick 80 units up for 2 s, then releases it and
        // gives the camera 3 s to settle.
        Do("click btnTrialClose", "drag joystick 0 80", "wait 2", "release joystick", "wait 3");
        // The camera's rest spot is 12 above and 8 behind the role; being within 0.1 of it means
        // it has caught up.
        var want = GameController.Instance.selfRole.transform.position + new Vector3(0, 12, -8);
        Assert.True(Vector3.Distance(cam.position, want) < 0.1f);
        // After these seconds the aircraft has flown in along z to between 70 and 76 and has not
        // moved sideways off x = 0.
        Assert.True(plane.position.z < 76 && plane.position.z > 70 && plane.position.x == 0);
        // The prop found by its RippleAni bobs, so its height is only checked to lie between 0.5
        // and 1.
        Assert.InRange(prop.position.y, 0.5f, 1f);
        // A world label counts as facing the camera when its forward matches the camera's forward
        // to within 0.001.
        Assert.True(Vector3.Distance(cam.forward, Obj("UnitItemUI(Clone)").transform.forward) < 1e-3f);
        CameraFollow.Instance.PlayShake();
        Do("wait 0.3");
        // 0.3 s into the shake the camera is pushed more than 0.05 off its rest spot.
        Assert.True(Vector3.Distance(cam.position, want) > 0.05f);
        Do("wait 0.6");
        // After 0.9 s in all the shake has ended and the camera is back within 0.1 of the rest
        // spot.
        Assert.True(Vector3.Distance(cam.position, want) < 0.1f);
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Lobby_music_button_sound_and_3d_sound_play_by_the_flags()
    {
        Saved(("GameCount", 5), ("lastSiginTimer", Utils.DateTimeToStamp(DateTime.Now)));
        Start();
        Assert.True(AudioManager.Am.MusicPlayer.isPlaying);
        Assert.Equal("bgm_mountain_forest_1", AudioManager.Am.MusicPlayer.clip.name);
        Do("click btnSetting");
        // Opening the settings plays the button click sound as a one-shot on the sound player.
        Assert.Equal("btn_click_1", AudioManager.Am.SoundPlayer.lastOneShot.name);
        // Adding an AudioSource and then Audio3DCom to a new object named speaker makes it play a
        // 3D sound.
        Do("add speaker AudioSource", "add speaker Audio3DCom");
        Assert.True(Obj("speaker").GetComponent<AudioSource>().isPlaying);
        // After the settings panel has had 0.5 s, clicking checkSound turns the sound flag off,
        // which stops the speaker as well.
        Do("wait 0.5", "click checkSound");
        Assert.False(Obj("speaker").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void Fps_counter_shows_frames_per_second_every_half_second()
    {
        Saved(("GameCount", 5), ("lastSiginTimer", Utils.DateTimeToStamp(DateTime.Now)));
        Start();
        // The FPS field links the counter to the Text on the same object; at 0.4 s the first
        // half-second has not ended, so the label is still empty.
        Do("add fps Text", "add fps FPSCounter FPS=fps", "wait 0.4");
        Assert.Equal("", Text("fps"));
        Do("wait 0.2");
        // At 0.6 s one interval has ended and the label shows the engine's rate of 30.
        Assert.Equal("30", Text("fps"));
    }

    [Fact]
    public void Android_bridge_reports_and_a_native_ad_answer_comes_back_through_EventGlobal()
    {
        // Log gathers all console output of the Android match, so each bridge call can be found by
        // its printed form.
        string log = Log(() => Match("Android", new CachedAndroid()));
        Assert.Contains("[android] activity.openAdvert(1)", log);
        Assert.Contains("[android] activity.ReportData(startLoading,isNew|True)", log);
        // The consumption time differs from run to run, so only the text up to its value is
        // matched.
        Assert.Contains("[android] activity.ReportData(loadScene,isNew|True,ConsumptionTime|int|", log);
        // The offered trial skin's id is kept to check later that the ad answer equips exactly it.
        var trial = Obj("SkinOnTrialView(Clone)").GetComponent<SkinOnTrialView>().skinModel.id;
        Assert.Contains("[android] activity.openAdvert(2)", Log(() => Do("click btnTrial")));
        Assert.True(Shown("SkinOnTrialView(Clone)"));
        // The answer comes in as a native message whose tail 2,1 has the type-and-result form
        // TestJsb dispatches, here ad type 2 succeeding; it closes the trial view and equips the
        // trial skin.
        Do("send EventGlobal CallEvent 15,2,1");
        Assert.False(Shown("SkinOnTrialView(Clone)"));
        Assert.Equal(trial, GameController.Instance.selfRole.GetWeaponModel().id);
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Validators_take_typed_characters_and_Benchmark03_spawns_its_labels()
    {
        Saved(("GameCount", 5), ("lastSiginTimer", Utils.DateTimeToStamp(DateTime.Now)));
        Start();
        // The phone validator formats ten typed digits as (123) 456-7890 with the caret at 14, its
        // end.
        Assert.Contains("text: \"(123) 456-7890\" caret: 14", Log(() => Do("type phone 1234567890")));
        // The digit validator drops the x, so 4x2 gives 42 with the caret at 2.
        Assert.Contains("text: \"42\" caret: 2", Log(() => Do("type digit 4x2")));
        // Labels are counted beforehand and skipped, on the rule that new objects are appended to
        // the end of Engine.Objects.
        int before = Engine.Objects.Count(g => g.GetComponent<TextMeshPro>() != null);
        Do("add bench Benchmark03 NumberOfNPC=5");
        var labels = Engine.Objects.Select(g => g.GetComponent<TextMeshPro>()).Where(t => t != null).Skip(before).ToList();
        Assert.Equal(5, labels.Count);
        Assert.All(labels, t => Assert.Equal(("@", 96f), (t.text, t.fontSize)));
        // SpawnType 1 spawns TextMesh labels instead, each with the font loaded from Font/arial.
        Do("add bench3 Benchmark03 SpawnType=1 NumberOfNPC=3 TheFont=@Font/arial");
        Assert.Equal(3, Engine.Objects.Count(g => g.GetComponent<TextMesh>()?.font?.name == "arial"));
    }

    [Fact]
    public void Window_shows_hides_and_unhides_paths_collect_points_DestroyAll_clears()
    {
        Saved(("GameCount", 5), ("lastSiginTimer", Utils.DateTimeToStamp(DateTime.Now)));
        Start();
        // A clip is written as name:length:, here show lasting 0.5 s; Init plays it on the linked
        // Animator.
        Do("add win Animator clips=[\"show:0.5:\"]", "add win ClosableWindowCtrl WindowAnimator=win", "send win Init");
        Assert.Equal("show", Obj("win").GetComponent<Animator>().currentClip);
        var win = Obj("win").GetComponent<ClosableWindowCtrl>();
        Do("send win Hide");
        Assert.False(Shown("win"));
        win.Unhide();
        Assert.True(Shown("win"));

        var items = Obj("PropertyPanel").transform;
        // The first three child positions are taken before Paths is added, which then collects the
        // same points in the same order.
        var points = Enumerable.Range(0, 3).Select(i => items.GetChild(i).position).ToList();
        Do("add PropertyPanel Paths");
        Assert.Equal(points, Obj("PropertyPanel").GetComponent<Paths>().vectors);
        // DestroyAllChild removes every child of the panel but leaves the panel itself shown.
        Do("add PropertyPanel DestroyAll", "send PropertyPanel DestroyAllChild");
        Assert.Equal(0, items.childCount);
        Assert.True(Shown("PropertyPanel"));
    }
}
