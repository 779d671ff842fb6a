/*
 * Drives whole matches through scripted input and checks the results on live scene objects and UI.
 * MatchTest adds helpers on top of GameTest. EnterMatch applies saved preferences, starts the
 * game, can swap in a platform bridge and presses start. Begin then closes the trial offer and
 * drags the joystick so the round leaves the ready state. Each fact calls EnterMatch, calls Begin
 * when it needs a running round, and then advances time with wait commands. The wait totals are
 * what place each check after a given game event, so they must stay in step with the match
 * schedule.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The match's helpers: a lobby past the guides, into SampleScene.
public abstract class MatchTest : GameTest
{
    /// <summary>
    /// These read the singletons on every access, so they return the current match's objects rather
    /// than ones cached from an earlier test.
    /// </summary>
    protected static StageCtrl Stage => StageCtrl.Instance;
    protected static Role Self => GameController.Instance.selfRole;
    protected static GameState State => GameController.Instance.gameState;

    protected static void EnterMatch(params (string, object)[] prefs) => EnterMatch(null, prefs);
    /// <summary>
    /// The bridge is assigned after Start but before the start button is clicked, so the match runs
    /// on the caller's bridge.
    /// </summary>
    protected static void EnterMatch(JsbBase jsb, params (string, object)[] prefs)
    {
        PastGuides();
        Saved(prefs);
        Start();
        if (jsb != null) PlatformManager.Jsb = jsb;
        Do("click btnStart", "wait 3");
    }

    // Closes the trial offer and starts the round with the joystick.
    protected static void Begin(bool trial = true)
    {
        // Pass false when the caller has already closed the trial offer itself.
        if (trial) Do("click btnTrialClose");
        Do("drag joystick 0 80", "wait 1", "release joystick");
    }

    protected static float HpBar(Role r) => r.GetComponentsInChildren<UnitItemUI>()[0].hpSp.transform.localScale.x;
    /// <summary>
    /// Only tips on active objects are returned, so tips that were shown and then hidden do not
    /// appear.
    /// </summary>
    protected static string[] Tips() => Engine.Objects.Where(g => g.activeInHierarchy && g.GetComponent<TipView>() != null)
        .Select(g => g.GetComponent<TipView>().tipText.text).ToArray();
    /// <summary>
    /// Inactive objects are skipped, so picked-up or hidden items drop out of the count.
    /// </summary>
    protected static T[] All<T>() where T : Component => Engine.Objects.Where(g => g.activeInHierarchy)
        .Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
    /// <summary>
    /// Keeps the target's x and z but sets y to 0, which puts the component on the ground plane.
    /// </summary>
    protected static void Place(Component c, Vector3 pos) => c.transform.position = new Vector3(pos.x, 0, pos.z);
}

public class MatchTests : MatchTest
{
    [Fact]
    public void Setup_places_roles_props_and_trees_then_offers_a_trial()
    {
        EnterMatch();
        // The expected count is one player-controlled role plus the AI count of star model 1.
        Assert.Equal(1 + ModelManager.getInstance().starModelMap[1].ai_num, Stage.allRoles.Count);
        Assert.Same(Self.transform, CameraFollow.Instance.target);
        // A dot product above 0.999 means the role faces the world origin to within about 2.6
        // degrees.
        Assert.True(Vector3.Dot(Self.transform.forward, -Self.transform.position.normalized) > 0.999f);
        var ais = Stage.allRoles.Skip(1).Select(r => r.GetUserModel().userName).Distinct();
        // Each distinct AI name must match an entry in aINameModels, and five entries must match
        // in total.
        Assert.Equal(5, ModelManager.getInstance().aINameModels.Count(n => ais.Contains(n.name)));
        Assert.Single(All<Key>());
        // Only unparented weapons are counted, which are the ones lying loose in the scene.
        Assert.Equal(MyConfig.config.BuildWeaponCount, All<PropWeapon>().Count(w => w.transform.parent == null));
        var me = Self.transform.position;
        Assert.True(Stage.obsComs.Count > 50);
        foreach (var p in Stage.obsComs.Select(t => t.transform.position))
        {
            // Each tree must be more than 18 units from the origin, within 21 units of the role on
            // x, outside a 7-unit square around the role, and more than 12 units from every
            // big-dinosaur trigger.
            Assert.True(p.magnitude > 18 && Mathf.Abs(p.x - me.x) < 21);
            Assert.False(Mathf.Abs(p.x - me.x) < 7 && Mathf.Abs(p.z - me.z) < 7);
            Assert.All(Obj("bigDinosaurs").GetComponentsInChildren<DinosaurTrigger>(), z => Assert.True((p - z.transform.position).magnitude > 12));
        }
        Assert.True(Shown("SkinOnTrialView(Clone)"));
        Do("click btnTrialClose", "wait 1");
        Assert.False(Shown("SkinOnTrialView(Clone)"));
        // The aircraft must be placed below z 79.
        Assert.True(Obj("aircraft").transform.position.z < 79);
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void The_joystick_starts_and_moves_a_role_that_attacks_when_still()
    {
        var jsb = new TestJsb();
        EnterMatch(jsb);
        Do("click btnTrialClose");
        var p0 = Self.transform.position;
        Assert.Equal(GameState.Ready, State);
        Assert.True(Shown("moveTip"));
        Do("drag joystick 80 0", "wait 1", "release joystick");
        Assert.Equal(GameState.Game, State);
        Assert.False(Shown("moveTip"));
        var d = Self.transform.position - p0;
        // An 80-unit drag held for one second must move the role 4.5 to 5.5 units along x and
        // leave its y and z unchanged.
        Assert.InRange(d.x, 4.5f, 5.5f);
        Assert.InRange(Mathf.Abs(d.z) + Mathf.Abs(d.y), 0, 0.01f);
        Assert.True(Self.transform.forward.x > 0.99f);

        var foe = Stage.allRoles[1];
        // The foe is placed 1.5 units away on z, while the role now faces +x and is standing
        // still.
        Place(foe, Self.transform.position + new Vector3(0, 0, 1.5f));
        Do("wait 0.5");
        Assert.True(HpBar(foe) < 1);
        // The TestJsb counts vibration requests, so a hit on the foe must also ask the device to
        // vibrate.
        Assert.True(jsb.vibrations > 0);
    }

    [Fact]
    public void A_tree_loses_pieces_falls_and_turns_see_through_around_a_role()
    {
        EnterMatch();
        Begin();
        // The tree nearest the role is chosen so the role can be moved onto it right away.
        var tree = Stage.obsComs.OrderBy(t => (t.transform.position - Self.transform.position).magnitude).First();
        var piece = tree.transform.GetChild(0).GetComponent<MeshRenderer>().material;
        Place(Self, tree.transform.position);
        Do("wait 0.1");
        // While the role stands inside the tree, the tree's first piece fades to alpha 0.3. Two
        // units away it returns to 1.
        Assert.Equal(0.3f, piece.color.a, 3);
        Place(Self, tree.transform.position + new Vector3(0, 0, -2));
        Do("wait 0.1");
        Assert.Equal(1f, piece.color.a, 3);

        string me = MyConfig.selfUser.userId;
        float score = Stage.allScoreMap[me];
        Do("wait 0.5");
        Assert.NotEmpty(tree.bombComs);
        Assert.False(tree.isDie);
        Do("wait 4");
        Assert.True(tree.isDie);
        // Once the tree dies, the role's score rises by exactly the score of the tree's model.
        Assert.Equal(score + tree.GetModel().score, Stage.allScoreMap[me]);
        Do("wait 2");
        Assert.DoesNotContain(tree, Stage.obsComs);
        // A destroyed object compares equal to null through the engine's overloaded ==, so this
        // check shows the tree was removed.
        Assert.True(tree == null);
    }

    [Fact]
    public void A_kill_counts_feeds_and_raises_the_level()
    {
        EnterMatch();
        Begin();
        var foe = Stage.allRoles[1];
        string foeId = foe.GetUserModel().userId, foeName = foe.GetUserModel().userName;
        foe.Attacked(1);
        // The second hit deals the remaining hit points minus 1. With 100 hp, the first hit leaves
        // a bar of 0.99 and the second deals 98, leaving the foe at 1 hp for the role's own attack
        // to finish.
        foe.Attacked(HpBar(foe) * foe.GetModifiedState().hp - 1);
        Place(foe, Self.transform.position + Self.transform.forward * 1.5f);
        Do("wait 0.5");
        Assert.True(foe == null);
        // The kill and death counts and the killNum label are compared together as a single tuple.
        Assert.Equal((1, 1, "1"), (Stage.killCountMap[MyConfig.selfUser.userId], Stage.dieCountMap[foeId], Text("killNum")));
        Assert.Contains(Tips(), t => t.Contains("我") && t.Contains("击杀了") && t.Contains(foeName));
        Assert.Equal("2", Self.GetComponentsInChildren<UnitItemUI>()[0].levelLabel.text);
    }

    [Fact]
    public void The_AI_opponents_roam_and_chop_trees()
    {
        EnterMatch();
        var spawns = Stage.allRoles.Select(r => r.transform.position).ToList();
        Begin();
        Do("wait 15");
        for (int i = 1; i < spawns.Count; i++)
            Assert.True(Stage.allRoles[i] == null || (Stage.allRoles[i].transform.position - spawns[i]).magnitude > 5);
        Assert.Contains(Stage.allRoles.Skip(1), r => Stage.allScoreMap[r.GetUserModel().userId] > 0);
    }

    [Fact]
    public void A_warning_a_wave_of_small_dinosaurs_and_a_big_one_in_its_zone()
    {
        EnterMatch();
        Begin();
        // The warning tip must appear 34 seconds into the round, before any chasing dinosaur
        // exists.
        Do("wait 34");
        Assert.Contains("恐龙开始觅食，请小心应对", Tips());
        Assert.Empty(All<ChasingPeopleDinosaur>());
        Do("wait 5.5");
        Assert.Equal(MyConfig.config.BuildDinosaurCount, All<ChasingPeopleDinosaur>().Length);
        var zone = Obj("bigDinosaurs").GetComponentsInChildren<DinosaurTrigger>()[0];
        // Standing 11 units along z from the first zone trigger must spawn exactly one big
        // dinosaur and destroy the trigger.
        Place(Self, zone.transform.position + new Vector3(0, 0, 11));
        Do("wait 0.2");
        Assert.Single(All<DinosaurMax>());
        Assert.True(zone == null);
    }

    [Fact]
    public void Key_and_weapon_are_picked_up_and_a_buff_counts_down()
    {
        EnterMatch();
        Begin();
        Place(Self, All<Key>()[0].transform.position);
        Do("wait 0.1");
        // The pickup is saved under the KeyNum preference, and only the first of the key slots is
        // lit.
        Assert.Equal(1, PlayerPrefs.GetInt("KeyNum"));
        Assert.True(Obj("key1").transform.GetChild(0).gameObject.activeSelf);
        Assert.False(Obj("key2").transform.GetChild(0).gameObject.activeSelf);
        Assert.Empty(All<Key>());

        var old = Self.GetWeaponModel();
        var prop = All<PropWeapon>().First(w => w.transform.parent == null);
        var spot = prop.transform.position;
        Place(Self, spot);
        Do("wait 0.1");
        Assert.True(prop == null);
        var now = Self.GetWeaponModel();
        Assert.Equal(now.prefab + "(Clone)", Self.weaponObj.transform.GetChild(0).name);
        // The power tip must appear exactly when the new weapon's power differs from the old
        // one's.
        Assert.Equal(now.power != old.power, All<PowerShowTip>().Length == 1);
        // The old weapon must be dropped within 0.6 units of the spot where the new one was picked
        // up.
        var dropped = All<PropWeapon>().Single(w => w.transform.parent == null && (w.transform.position - spot).magnitude < 0.6f);
        Assert.Equal(old.prefab + "(Clone)", dropped.name);

        Stage.BuildBuffect(Self.transform.position, BuffModelType.Role);
        Do("wait 1.1");
        Assert.True(Shown("buffSlider"));
        // The role buff timer must read 8 after 1.1 seconds.
        Assert.Equal("8", Text("buffTime"));
    }

    [Fact]
    public void Clock_zone_shrinking_after_a_warning_ranking_and_arrows()
    {
        EnterMatch();
        Assert.Equal("02:00", Text("countDown"));
        var ais = Stage.allRoles.Skip(1).ToArray();
        var arrows = All<CArrowLockAt>().Where(a => a.name == "GameDir(Clone)").ToArray();
        Begin();
        Assert.Equal("01:58", Text("countDown"));
        Do("wait 23.5");
        Assert.Contains("5秒后开始缩小范围", Tips());
        Do("wait 10");
        Assert.Equal("01:25", Text("countDown"));
        // The expected range is 130 shrunk by NarrowProtectionPercent, so a value of 0.2 gives 130
        // × 0.8 = 104. The test expects the same value in curProtectionRange and in the protection
        // object's scale.
        float range = 130 * (1 - (float)MyConfig.config.NarrowProtectionPercent);
        Assert.Equal(range, GameController.Instance.curProtectionRange, 3);
        Assert.Equal(range, Obj("protection").transform.localScale.x, 3);
        var rows = All<GameRankItem>();
        Assert.Equal(4, rows.Length);
        var top = Stage.allScoreMap.Values.Max();
        Assert.Equal(((int)top).ToString(), rows[0].scoreLable.text);
        Assert.Equal("1", rows[0].rankLabel.text);
        var live = ais.Where(r => r != null).OrderBy(r => (r.transform.position - Self.transform.position).magnitude).ToList();
        Place(live[0], Self.transform.position + new Vector3(1, 0, 1));
        Do("wait 0.1");
        // The arrows were captured in the same order as the AIs, so an AI's index also picks its
        // arrow. An AI next to the role has its arrow hidden, and the farthest AI has its arrow
        // shown with its level.
        Assert.False(arrows[Array.IndexOf(ais, live[0])].bg.activeSelf);
        var far = arrows[Array.IndexOf(ais, live.Last())];
        Assert.True(far.bg.activeSelf);
        Assert.Equal(live.Last().GetComponentsInChildren<UnitItemUI>()[0].levelLabel.text, far.levelLabel.text);
    }

    [Fact]
    public void Death_opens_the_revive_countdown_and_an_ad_revives_for_2_safe_s()
    {
        EnterMatch();
        Begin();
        // A 1000-point hit kills the role at once and ends the game without any wait.
        Self.Attacked(1000, Stage.allRoles[1]);
        Assert.Equal(GameState.GameOver, State);
        Do("wait 2.1");
        Assert.True(Shown("ReviveView(Clone)"));
        Assert.Equal("9", Text("countDownLabel"));
        Assert.Equal(MyConfig.config.ReviveCoin.ToString(), Text("coinLabel"));
        Do("click btnReviveAd");
        Assert.False(Shown("ReviveView(Clone)"));
        Assert.Equal(GameState.Game, State);
        Assert.Equal(1, HpBar(Self));
        Assert.Contains("复活成功！无敌两秒", Tips());
        Do("wait 1.5");
        // Attacked returns whether damage landed. The revive grants two seconds of protection, so
        // a hit at 1.5 seconds is refused and a hit at 2.1 seconds lands.
        Assert.False(Self.Attacked(5));
        Do("wait 0.6");
        Assert.True(Self.Attacked(5));
    }

    [Fact]
    public void Time_over_leads_to_chests_the_settlement_and_the_lobby()
    {
        EnterMatch(("KeyNum", 3), ("ZScore", 1000));
        Begin();
        // The waits add up to 89 + 2 + 29 = 120 seconds, which must reach game over.
        Do("wait 89");
        Assert.Contains("救援直升机降落了，请所有幸存者立即前往。", Tips());
        Do("wait 2");
        Assert.Contains("恐龙被激怒了，他们现在非常疯狂。", Tips());
        Do("wait 29");
        Assert.Equal(GameState.GameOver, State);
        var winner = Stage.allRoles[0].GetUserModel().userName;
        Assert.Contains(winner + "获得了胜利!", Tips());
        Assert.All(Stage.aIBases.Where(a => a != null), a => Assert.True(a.GetComponent<Role>().meshAgent.isStopped));
        Do("wait 8");
        Assert.True(Obj("aircraft").transform.position.y > 0.5f);
        Assert.True(Shown("ChestView(Clone)"));
        Do("click ChestItem(Clone)", "click ChestItem(Clone)#2", "click ChestItem(Clone)#3");
        // Three keys were saved, and each of the three chest clicks uses one, so none are left.
        Assert.Equal(0, MyConfig.keyNum);
        Assert.True(Shown("btnChestReward") && Shown("btnChestClose"));
        int coins = MyConfig.ZScore;
        Do("click btnChestClose", "wait 3");
        Assert.True(Shown("SettlementView(Clone)"));
        int rank = Stage.allRoles.FindIndex(r => r == Self) + 1;
        var view = All<SettlementView>()[0];
        Assert.Equal("第" + rank + "名", view.rankLabel.text);
        // The reward is the truncated score divided by 10, rounded up. A score of 57.9 is
        // truncated to 57, and 5.7 rounds up to 6.
        int reward = (int)Mathf.Ceil((int)Stage.allScoreMap[MyConfig.selfUser.userId] / 10f);
        Assert.Equal(reward.ToString(), view.coinLabel.text);
        Do("click btnReceiveReward");
        Assert.False(Shown("btnReceiveReward") || Shown("btnDoubleReward"));
        Do("wait 3");
        // The settlement reward is added to the coins held before closing the chests, and the game
        // returns to the Main scene.
        Assert.Equal(coins + reward, MyConfig.ZScore);
        Assert.Equal("Main", UnityEngine.SceneManagement.SceneManager.activeScene);
        Assert.Equal(0, Engine.exceptions);
    }
}
