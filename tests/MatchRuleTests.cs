/*
 * Checks the match rules through the MatchTest host: stat modifiers, the attack cone, weighted
 * draws, levels, kills, the shrinking zone, revives, stars, settlement rewards, chests, AIs,
 * dinosaurs and buffs. Most tests set prefs or a TestJsb through EnterMatch, call Begin, then move
 * roles with Place and advance game time with Do("wait n"). Results are read from Stage's score,
 * kill and death maps, from HP bars, and from the views that are shown. The static helpers below
 * find foes, build dinosaurs, measure distances and end a round on demand.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MatchRuleTests : MatchTest
{
    static string Me => MyConfig.selfUser.userId;
    static string Id(Role r) => r.GetUserModel().userId;
    /// <summary>
    /// Reads the level text from the first UnitItemUI under the role, which is the label shown over
    /// its head.
    /// </summary>
    static string Level(Role r) => r.GetComponentsInChildren<UnitItemUI>()[0].levelLabel.text;
    /// <summary>
    /// Builds the kill line in the same rich-text form the tips show: the killer and the victim in
    /// white around a red verb; the own player is written as 我.
    /// </summary>
    static string Feed(string killer, string dead) => "<color=#FFFFFF>" + killer + "</color><color=#FF0000>击杀了</color><color=#FFFFFF>" + dead + "</color>";
    /// <summary>
    /// Gives the nth role in allRoles order that is not Self, not destroyed and not dead. ElementAt
    /// throws if fewer foes are left alive.
    /// </summary>
    static Role Foe(int n = 0) => Stage.allRoles.Where(r => r != null && r != Self && !r.GetIsDie()).ElementAt(n);
    /// <summary>
    /// Measures distance on the x-z plane only, so a height difference between the two objects does
    /// not count.
    /// </summary>
    static float Dist(Component a, Component b) { var d = a.transform.position - b.transform.position; return new Vector2(d.x, d.z).magnitude; }
    /// <summary>
    /// Takes dinosaur model 1 and builds its prefab through Stage.BuildDinosaur. It then adds
    /// ChasingPeopleDinosaur and hands it the model, so the test gets a chasing dinosaur at an
    /// exact spot.
    /// </summary>
    static ChasingPeopleDinosaur SmallDinosaur(Vector3 pos)
    {
        var model = ModelManager.getInstance().dinosaurMap[1];
        var d = Stage.BuildDinosaur(pos, model.prefab).AddComponent<ChasingPeopleDinosaur>();
        d.SetModel(model);
        return d;
    }
    /// <summary>
    /// Counts how many of the first five star slots have their first child active, that is, how
    /// many stars are lit.
    /// </summary>
    static int Lit(SettlementView v) => Enumerable.Range(0, 5).Count(i => v.starNode.transform.GetChild(i).GetChild(0).gameObject.activeSelf);
    /// <summary>
    /// Calls TimeOverHandle to end the round at once instead of waiting out the clock, then waits
    /// the given time for the settlement.
    /// </summary>
    static void EndRound(float wait) { GameController.Instance.TimeOverHandle(); Do("wait " + wait); }

    [Fact]
    public void Stats_apply_mixed_modifiers_in_list_order()
    {
        // Stats(n) fills every field with n, so the start values are hp 100 and 2 for everything
        // else. The additive modifier adds 0 and the multiplicative one multiplies by 1 wherever
        // no value is set.
        var start = new Stats(2) { hp = 100 };
        var add = new AddativeModifier { modifiers = new Stats(0) { hp = 10, attack = 1 } };
        var mul = new MultiplicativeModifier { modifiers = new Stats(1) { hp = 1.5f, attack = 3 } };
        var result = new Stats(0);
        Stats.GetModifiedStats(new List<IModifier> { add, mul }, start, ref result);
        // With add first: hp (100+10)*1.5=165, attack (2+1)*3=9, speed stays 2. Reversed:
        // 100*1.5+10=160 and 2*3+1=7. The order of the list decides the result.
        Assert.Equal((165f, 9f, 2f), (result.hp, result.attack, result.speed));
        Stats.GetModifiedStats(new List<IModifier> { mul, add }, start, ref result);
        Assert.Equal((160f, 7f, 2f), (result.hp, result.attack, result.speed));
        // An empty list leaves the result equal to the start stats.
        Stats.GetModifiedStats(new List<IModifier>(), start, ref result);
        Assert.Equal((100f, 2f, 2f, 2f), (result.hp, result.attack, result.exp, result.scanDis));
    }

    [Fact]
    public void A_target_straight_ahead_is_in_the_attack_cone_from_every_side()
    {
        var from = new GameObject("from").transform;
        var to = new GameObject("to").transform;
        // Each pass shifts the origin and turns the target by i degrees, 1.3 units ahead. LookAt
        // uses the origin's own height, so the target is straight ahead on the flat plane, inside
        // the range of 2.
        for (int i = 0; i < 360; i++)
        {
            from.position = new Vector3(0.37f * i, 0, -0.53f * i);
            to.position = from.position + Quaternion.Euler(0, i, 0) * new Vector3(0, 0, 1.3f);
            from.LookAt(new Vector3(to.position.x, from.position.y, to.position.z));
            Assert.True(Utils.AttackRangeDetection(from, to, 30, 2), "angle " + i);
        }
        // At 2.5 units straight ahead the target is past the range of 2, so the check fails even
        // at angle zero.
        to.position = from.position + from.forward * 2.5f;
        Assert.False(Utils.AttackRangeDetection(from, to, 30, 2));
    }

    [Fact]
    public void Weighted_draws_give_each_weapon_and_trial_skin_its_share_of_the_total_weight()
    {
        Start();
        var mm = ModelManager.getInstance();
        // Share is the fraction of 2000 draws that return the id. The bands around one half for
        // weapon 206 and one third for each role skin leave room for sampling noise.
        float Share(System.Func<int> draw, int id) => Enumerable.Range(0, 2000).Count(_ => draw() == id) / 2000f;
        Assert.InRange(Share(() => mm.getRandAIUseWeaponModel().id, 206), 0.47f, 0.58f);
        Assert.InRange(Share(() => mm.getRandBuildWeaponModel().id, 206), 0.46f, 0.57f);
        Assert.InRange(Share(() => mm.getRandTrialSkinModel(SkinType.Weapon).id, 206), 0.47f, 0.57f);
        foreach (int id in new[] { 1, 2, 3 })
            Assert.InRange(Share(() => mm.getRandTrialSkinModel(SkinType.Role).id, id), 0.28f, 0.39f);
    }

    [Fact]
    public void Lobby_grades_scale_the_own_roles_attack_hp_and_speed_in_the_match()
    {
        // The grades scale the base stats: attack grade 4 gives 1.25, hp grade 2 gives 1.08 and
        // speed grade 4 gives 1.125. Each factor multiplies the character value times the weapon
        // bonus.
        EnterMatch(("grade_attack", 4), ("grade_hp", 2), ("grade_speed", 4));
        Begin();
        var mm = ModelManager.getInstance();
        var c = mm.characterModelMap[Self.GetUserModel().roleId];
        var w = mm.weaponModelMap[Self.GetUserModel().weaponId];
        var s = Self.GetModifiedState();
        Assert.Equal((float)(c.attack * w.attack_bonus * 1.25), s.attack, 3);
        Assert.Equal((float)(c.hp * w.hp_bonus * 1.08), s.hp, 3);
        Assert.Equal((float)(c.move_speed * w.move_speed_bonus * 1.125), s.speed, 3);
    }

    [Fact]
    public void A_level_comes_at_uplevel_need_keeping_the_rest_up_to_the_top()
    {
        EnterMatch();
        Begin();
        float score = Stage.allScoreMap[Me];
        // 9 exp stays at level 1. Adding 1.5 brings the total to 10.5, past the need of 10, so the
        // level becomes 2 with 0.5 carried over. The score grows by the full 10.5.
        Self.addExp(9);
        Assert.Equal("1", Level(Self));
        Self.addExp(1.5f);
        Assert.Equal("2", Level(Self));
        Assert.Equal(score + 10.5f, Stage.allScoreMap[Me]);
        // The exp bar scale is the carried 0.5 out of the next need of 15, divided by 0.3, about
        // 0.111.
        Assert.Equal(0.5f / 15 / 0.3f, Self.GetComponentsInChildren<UnitItemUI>()[0].exp1Sp.transform.localScale.x, 3);
        // 25 gifts of 10000 exp overrun every level, yet the label stops at MaxLevel.
        for (int i = 0; i < 25; i++) Self.addExp(10000);
        Assert.Equal(ModelManager.getInstance().MaxLevel.ToString(), Level(Self));
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void Kills_count_and_feed_the_killer_and_a_dinosaur_bite_feeds_the_dinosaur()
    {
        EnterMatch();
        Begin();
        Role a = Foe(0), b = Foe(1);
        string an = a.GetUserModel().userName, bn = b.GetUserModel().userName;
        float score = Stage.allScoreMap[Id(a)];
        // a kills b. a's kill count and b's death count become 1, while killNum stays "0" because
        // the own player killed no one. a's score rises by the score of b's character.
        b.Attacked(10000, a);
        Assert.Equal((1, 1, "0"), (Stage.killCountMap[Id(a)], Stage.dieCountMap[Id(b)], Text("killNum")));
        Assert.Contains(Feed(an, bn), Tips());
        var c = ModelManager.getInstance().characterModelMap[b.GetUserModel().roleId];
        Assert.Equal(score + c.score, Stage.allScoreMap[Id(a)]);
        Do("wait 0.1");
        // After 0.1 s the dead role is destroyed, so Unity's null check on it is true.
        Assert.True(b == null);

        var dino = SmallDinosaur(Self.transform.position + new Vector3(0, 0, 5));
        // The dinosaur's kill shows in the tips under its model name. The death counts for the
        // player, but the kill map still sums to 1, so kills by dinosaurs are not counted. The
        // player's death ends the game.
        Self.Attacked(10000, dino);
        Assert.Contains(Feed(dino.GetModel().name, "我"), Tips());
        Assert.Equal((1, 1), (Stage.dieCountMap[Me], Stage.killCountMap.Values.Sum()));
        Assert.Equal(GameState.GameOver, State);
    }

    [Fact]
    public void The_zone_shrinks_on_time_and_poison_hurts_each_second_outside_it_only()
    {
        EnterMatch();
        Begin();
        // At z 60 the player stands outside the zone once it shrinks. The HP is still full after
        // 27 s, and after 33 s the range has shrunk to 110.5 and the bar has dropped.
        Place(Self, new Vector3(0, 0, 60));
        Do("wait 27");
        Assert.Equal(1, HpBar(Self));
        Do("wait 6");
        Assert.Equal(110.5f, GameController.Instance.curProtectionRange, 3);
        float bar = HpBar(Self);
        Assert.True(bar < 1);
        Do("wait 3.5");
        // 3.5 more seconds hold three whole ticks, each taking PoisonCircleOutHp percent of the
        // bar.
        Assert.Equal(bar - 3 * MyConfig.config.PoisonCircleOutHp / 100f, HpBar(Self), 3);
        // Every obstacle lies within 55.25, half of 110.5, of the centre.
        Assert.All(Stage.obsComs, t => Assert.True(t.transform.position.magnitude <= 55.25f));
        // Inside the zone at z 10 the bar does not change over 3 s.
        Place(Self, new Vector3(0, 0, 10));
        bar = HpBar(Self);
        Do("wait 3");
        Assert.Equal(bar, HpBar(Self));
        // The hit leaves 5 HP. Back outside, one tick within 1.1 s kills the player and ends the
        // game.
        Self.Attacked(bar * Self.GetModifiedState().hp - 5);
        Place(Self, new Vector3(0, 0, 60));
        Do("wait 1.1");
        Assert.Equal(GameState.GameOver, State);
    }

    [Fact]
    public void A_role_reset_in_the_round_goes_to_a_free_spawn_point_under_the_camera()
    {
        EnterMatch();
        Begin();
        Place(Self, new Vector3(5, 0, 5));
        // The camera target is cleared first to show that ResetRolePos sets it again. The role
        // lands 30 from the centre.
        CameraFollow.Instance.setTarget(null);
        Stage.StartCoroutine(Stage.ResetRolePos(Self));
        Do("wait 0.1");
        Assert.Equal(30, Self.transform.position.magnitude, 3);
        Assert.Same(Self.transform, CameraFollow.Instance.target);
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void A_tree_piece_reset_after_it_was_sucked_in_is_whole_and_is_sucked_in_again()
    {
        EnterMatch();
        Begin();
        var piece = new GameObject("piece");
        piece.transform.position = Self.transform.position + new Vector3(0, 0, 3);
        piece.AddComponent<MeshFilter>();
        var bomb = piece.AddComponent<BombCom>();
        // Pulled toward the player, the piece is inactive within 1.5 s. resetItem makes it active
        // again at scale one.
        bomb.setTarget(Self.transform);
        Do("wait 1.5");
        Assert.False(piece.activeSelf);
        bomb.resetItem();
        Assert.True(piece.activeSelf);
        Assert.Equal(Vector3.one, piece.transform.localScale);
        bomb.setTarget(Self.transform);
        // On the second pull it is still active after 1.2 s and shrunk to between 0.5 and 0.99. It
        // is gone by 1.7 s, so the reset restores the full pull.
        Do("wait 1.2");
        Assert.True(piece.activeSelf);
        Assert.InRange(piece.transform.localScale.x, 0.5f, 0.99f);
        Do("wait 0.5");
        Assert.False(piece.activeSelf);
    }

    [Fact]
    public void Coins_revive_if_enough_else_free_coins_are_offered_and_declining_ends_the_round()
    {
        EnterMatch(("ZScore", 150));
        Begin();
        Self.Attacked(1000, Foe());
        // The revive view appears 2.1 s after death. A coin revive takes 150 down to 50, saves it
        // and resumes the game.
        Do("wait 2.1", "click btnReviveCoin");
        Assert.Equal((50, 50), (MyConfig.ZScore, PlayerPrefs.GetInt("ZScore")));
        Assert.Equal(GameState.Game, State);
        Assert.False(Shown("ReviveView(Clone)"));
        Do("wait 2.1");
        Self.Attacked(1000, Foe());
        // 50 coins are not enough for a second coin revive, so the free-coin view opens over the
        // revive view and the coins stay the same. Closing leads to the settlement.
        Do("wait 2.1", "click btnReviveCoin");
        Assert.True(Shown("FreeCoinView(Clone)") && Shown("ReviveView(Clone)"));
        Assert.Equal(50, MyConfig.ZScore);
        Do("click btnReviveClose");
        Assert.False(Shown("ReviveView(Clone)"));
        Do("wait 2.1");
        Assert.True(Shown("SettlementView(Clone)"));
    }

    [Fact]
    public void Without_an_ad_no_trial_and_a_failed_ad_resumes_the_revive_countdown_to_the_end()
    {
        // cached=false means the TestJsb has no ad, so no trial view is offered at entry.
        var jsb = new TestJsb { cached = false };
        EnterMatch(jsb);
        Assert.False(Shown("SkinOnTrialView(Clone)"));
        Begin(false);
        Self.Attacked(1000, Foe());
        Do("wait 2.1", "click btnReviveAd");
        Assert.True(Shown("noAd"));
        // Now an ad exists but fails. The adFail tip shows and the countdown resumes at 8, and
        // after it runs out the round goes to the settlement.
        jsb.cached = jsb.fail = true;
        Do("click btnAdTipClose", "click btnReviveAd", "wait 1");
        Assert.True(Shown("adFail"));
        Assert.Equal("8", Text("countDownLabel"));
        Do("wait 9");
        Assert.False(Shown("ReviveView(Clone)"));
        Do("wait 2.1");
        Assert.True(Shown("SettlementView(Clone)"));
    }

    [Fact]
    public void Stars_carry_over_into_the_next_segment_and_are_saved()
    {
        Saved(("star", 1), ("starNum", 0));
        Start();
        var u = MyConfig.selfUser;
        // From segment 1 with 0 stars, +2 gives (1,2). +2 more gives 4 stars, which fills segment
        // 1 with 3 and carries 1 into segment 2. From (2,1), +3 carries again to (3,1), and that
        // is saved.
        u.AddStar(2);
        Assert.Equal((1, 2), (u.star, u.starNum));
        u.AddStar(2);
        Assert.Equal((2, 1), (u.star, u.starNum));
        u.AddStar(3);
        Assert.Equal((3, 1), (PlayerPrefs.GetInt("star"), PlayerPrefs.GetInt("starNum")));
    }

    [Fact]
    public void A_win_in_the_top_segment_stays_in_it_and_ends_with_the_reward_buttons()
    {
        // Segment 5 with 4 stars and a streak of 4: the win keeps the star at maxStar and the
        // receive button shows.
        EnterMatch(("star", 5), ("starNum", 4), ("WinningStreakCount", 4));
        Begin();
        Self.addExp(1000);
        EndRound(12);
        Assert.True(All<SettlementView>()[0].btnReceive.activeSelf);
        Assert.Equal(ModelManager.getInstance().maxStar, MyConfig.selfUser.star);
        Assert.Equal(0, Engine.exceptions);
    }

    [Fact]
    public void A_win_adds_one_to_three_stars_by_the_win_streak_and_a_loss_clears_it()
    {
        EnterMatch();
        var u = MyConfig.selfUser;
        // A win (the first argument 1) adds 1 star at streak 0, 2 at streak 2 and 3 at streak 4.
        // The saved streak rises by one each time.
        foreach (var (streak, stars) in new[] { (0, 1), (2, 2), (4, 3) })
        {
            (u.star, u.starNum, MyConfig.WinningStreakCount) = (3, 0, streak);
            ViewController.getInstance().showSettlementView(1, 0);
            Assert.Equal((3, stars, streak + 1), (u.star, u.starNum, PlayerPrefs.GetInt("WinningStreakCount")));
        }
        // A loss (2) leaves the 3 stars of the segment and saves the streak as 0.
        ViewController.getInstance().showSettlementView(2, 0);
        Assert.Equal((3, 0), (u.starNum, PlayerPrefs.GetInt("WinningStreakCount")));
    }

    [Fact]
    public void A_win_past_upgrade_need_opens_the_upgrade_its_double_pays_twice_the_ad_reward_five_times()
    {
        EnterMatch(("star", 1), ("starNum", 3), ("ZScore", 0));
        Begin();
        Self.addExp(1000);
        EndRound(9.6f);
        var view = All<SettlementView>()[0];
        // The coin reward is the integer score divided by 10 and rounded up: a score of 1037 gives
        // 104.
        int reward = (int)Mathf.Ceil((int)Stage.allScoreMap[Me] / 10f);
        Assert.Equal(("第1名", reward.ToString()), (view.rankLabel.text, view.coinLabel.text));
        // Starting with 3 stars in segment 1, the win carries over to segment 2 with 1 star and
        // opens the upgrade view, which offers 500 coins and the segment_2 icon.
        Assert.Equal((2, 1), (MyConfig.selfUser.star, MyConfig.selfUser.starNum));
        var up = All<UpgradeStarView>().Single();
        Assert.Equal(("500", "segment_2"), (up.coinLabel.text, up.starSp.sprite.name));
        Assert.Equal(0, Lit(view));
        // The double button pays 1000, twice 500, and closes the upgrade view. One star lights
        // after 0.6 s.
        Do("click btnUpgradeDouble");
        Assert.Equal(1000, MyConfig.ZScore);
        Assert.Empty(All<UpgradeStarView>());
        Do("wait 0.6");
        Assert.Equal(1, Lit(view));
        Do("wait 0.5");
        Assert.True(view.btnDouble.activeSelf && view.btnReceive.activeSelf && !view.btnAgain.activeSelf);
        // The double reward pays 5 times the coin reward after 3 s, then returns to Main.
        Do("click btnDoubleReward");
        Assert.False(view.btnDouble.activeSelf || view.btnReceive.activeSelf);
        Do("wait 3");
        Assert.Equal(1000 + 5 * reward, MyConfig.ZScore);
        Assert.Equal("Main", UnityEngine.SceneManagement.SceneManager.activeScene);
    }

    [Fact]
    public void Upgrade_receive_pays_close_pays_nothing_and_a_zero_reward_offers_only_again()
    {
        EnterMatch(("star", 1), ("starNum", 3), ("ZScore", 0));
        // A settlement shown without a played round has a zero reward. Receiving the upgrade pays
        // 500 and leaves only the play-again button.
        ViewController.getInstance().showSettlementView(1, 0);
        Do("wait 0.6", "click btnUpgradeReceive", "wait 1");
        Assert.Equal(500, MyConfig.ZScore);
        var view = All<SettlementView>()[0];
        Assert.True(view.btnAgain.activeSelf && !view.btnReceive.activeSelf && !view.btnDouble.activeSelf);
        MyConfig.selfUser.starNum = 3;
        ViewController.getInstance().showSettlementView(1, 0);
        // Closing the second upgrade pays nothing, but the star still rises to 3.
        Do("wait 0.6", "click btnUpgradeClose");
        Assert.Equal((500, 3), (MyConfig.ZScore, MyConfig.selfUser.star));
        Assert.Empty(All<UpgradeStarView>());
        Do("click btnPlayAgain", "wait 1");
        Assert.Equal("Main", UnityEngine.SceneManagement.SceneManager.activeScene);
    }

    [Fact]
    public void Chests_open_with_keys_pay_their_coins_and_an_ad_gives_three_more_keys()
    {
        var jsb = new TestJsb();
        EnterMatch(jsb, ("KeyNum", 3), ("ZScore", 0));
        Begin();
        EndRound(9.1f);
        var chests = All<ChestItem>();
        Assert.Equal(9, chests.Length);
        // The fourth click hits the first chest again, so 3 keys open 3 chests. The coins equal
        // the sum of the opened labels after their first character, and the other 6 chests show
        // the ad mark.
        Do("click ChestItem(Clone)", "click ChestItem(Clone)#2", "click ChestItem(Clone)#3", "click ChestItem(Clone)");
        Assert.Equal(chests.Where(c => c.coinNode.activeSelf).Sum(c => int.Parse(c.coinLabel.text.Substring(1))), MyConfig.ZScore);
        Assert.Equal((0, 3), (PlayerPrefs.GetInt("KeyNum"), chests.Count(c => c.openBox.activeSelf)));
        Assert.Equal(6, chests.Count(c => c.ad.activeSelf));
        Assert.NotEqual(0, MyConfig.ZScore);
        jsb.cached = false;
        // Without an ad the noAd tip shows. With one, the ad gives 3 keys and the ad marks are
        // cleared.
        Do("click ChestItem(Clone)#4");
        Assert.True(Shown("noAd"));
        jsb.cached = true;
        Do("click ChestItem(Clone)#4");
        Assert.Equal(3, MyConfig.keyNum);
        Assert.False(Shown("btnChestReward"));
        Assert.Equal((0, 3), (chests.Count(c => c.ad.activeSelf), chests.Count(c => c.openBox.activeSelf)));
    }

    [Fact]
    public void AIs_take_their_model_numbers_the_brave_pursue_and_the_timid_flee()
    {
        EnterMatch();
        Begin();
        var mm = ModelManager.getInstance();
        foreach (var ai in Stage.aIBases)
        {
            // Reads AIBase's private model field by reflection. The AI's attack must be character
            // attack times weapon bonus times attack_percent, and its ai_type must match its
            // subclass.
            var m = (AIModel)typeof(AIBase).GetField("model", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(ai);
            var r = ai.GetComponent<Role>();
            var u = r.GetUserModel();
            double attack = mm.characterModelMap[u.roleId].attack * mm.weaponModelMap[u.weaponId].attack_bonus * m.attack_percent;
            Assert.Equal((float)attack, r.GetModifiedState().attack, 3);
            Assert.Equal(m.ai_type, ai is AIExp ? AIType.Exp : ai is AITimid ? AIType.Timid : AIType.Brave);
        }
        var brave = Stage.aIBases.OfType<AIBrave>().First().GetComponent<Role>();
        var timid = Stage.aIBases.OfType<AITimid>().First().GetComponent<Role>();
        // Placed 4 apart, the brave AI closes to under 2.7 within 1 s, while the timid AI moves to
        // more than 7 away.
        Place(brave, new Vector3(0, 0, -5));
        Place(Self, new Vector3(4, 0, -5));
        Do("wait 1");
        Assert.True(Dist(brave, Self) < 2.7f);
        Place(timid, new Vector3(0, 0, 10));
        Place(Self, new Vector3(4, 0, 10));
        Do("wait 1");
        Assert.True(Dist(timid, Self) > 7);
    }

    [Fact]
    public void A_small_dinosaur_chases_bites_and_dies_to_blows_with_exp_buff_and_feed_or_of_age()
    {
        EnterMatch();
        Begin();
        float score = Stage.allScoreMap[Me];
        var spot = Self.transform.position;
        Place(Self, Vector3.zero);
        // Set 8 units away, the dinosaur closes to under 6 in 1 s, bites within 3 s and is
        // destroyed by 6 s.
        var dino = SmallDinosaur(new Vector3(0, 0, 8));
        Do("wait 1");
        Assert.True(Dist(dino, Self) < 6);
        Do("wait 2");
        Assert.True(HpBar(Self) < 1);
        Do("wait 3");
        Assert.True(dino == null);
        // GetModel still reads the destroyed component's model field. The player's score rises by
        // its score, the tips show the player's kill, and one buff lies near the centre.
        Assert.Equal(score + dino.GetModel().score, Stage.allScoreMap[Me]);
        Assert.Contains(Feed("我", dino.GetModel().name), Tips());
        Assert.Single(All<BuffCom>(), b => b.transform.position.magnitude < 3);

        Place(Self, spot);
        // A dinosaur far from the player outlives DinosaurLiveTime minus 1 but not
        // DinosaurLiveTime plus 0.1.
        var far = SmallDinosaur(new Vector3(0, 0, -140));
        Do("wait " + (MyConfig.config.DinosaurLiveTime - 1));
        Assert.True(far != null);
        Do("wait 1.1");
        Assert.True(far == null);
    }

    [Fact]
    public void A_wave_lands_on_the_ground_around_the_player_and_bites()
    {
        EnterMatch();
        Begin();
        // All other roles are killed so only the wave can appear. There are none at 37 s; by 38.5
        // s BuildDinosaurCount dinosaurs stand on the ground within 8 of the player and bite
        // within 2 s.
        foreach (var r in Stage.allRoles.Where(r => r != Self)) r.Attacked(10000);
        Place(Self, new Vector3(0, 0, 30));
        Do("wait 37");
        Assert.Empty(All<ChasingPeopleDinosaur>());
        Do("wait 1.5");
        var wave = All<ChasingPeopleDinosaur>();
        Assert.Equal(MyConfig.config.BuildDinosaurCount, wave.Length);
        Assert.All(wave, d => Assert.True(d.transform.position.y < 0.1f && Dist(d, Self) < 8));
        Do("wait 2");
        Assert.True(HpBar(Self) < 1);
    }

    [Fact]
    public void A_big_dinosaur_patrols_chases_bites_goes_home_and_its_steps_shake_the_phone()
    {
        var jsb = new TestJsb();
        EnterMatch(jsb);
        Begin();
        var zone = Obj("bigDinosaurs").GetComponentsInChildren<DinosaurTrigger>()[0];
        var home = zone.transform.position;
        // 12 units from the zone's home, the big dinosaur appears heading to one of the zone's
        // patrol points.
        Place(Self, home + new Vector3(0, 0, 12));
        Do("wait 0.1");
        var rex = All<DinosaurMax>().Single();
        Assert.Contains(zone.posList, p => (p - rex.meshAgent.destination).magnitude < 0.1f);
        Place(Self, rex.transform.position + new Vector3(0, 0, 9));
        // The counter is reset so that only its steps within 9 units are counted as vibrations.
        jsb.vibrations = 0;
        Do("wait 1");
        Assert.True(jsb.vibrations > 0);
        Place(Self, rex.transform.position + new Vector3(0, 0, 3));
        Do("wait 1");
        Assert.True(HpBar(Self) < 1);
        // 40 units away the player is out of reach, and within 12 s the dinosaur walks back to
        // within 2 of home.
        Place(Self, home + new Vector3(0, 0, 40));
        Do("wait 12");
        Assert.True((rex.transform.position - home).magnitude < 2);
    }

    [Fact]
    public void An_hp_buff_heals_each_second_the_key_is_the_players_and_the_speed_prop_lasts_3_s()
    {
        EnterMatch();
        Begin();
        // The 50 damage is half the bar. Standing on buff 2 adds hp_add percent per second: three
        // ticks by 2.5 s, a full bar by 10.5 s, and by then the buff and its slider are gone.
        Self.Attacked(50);
        var model = ModelManager.getInstance().buffModelMap[2];
        var buff = Utils.CreateInstance(Resources.Load<GameObject>("Prefab/" + model.prefab));
        buff.transform.position = Self.transform.position;
        buff.GetComponent<BuffCom>().SetModel(model);
        Do("wait 2.5");
        Assert.Equal(0.5f + 3 * (float)model.hp_add / 100, HpBar(Self), 3);
        Do("wait 8");
        Assert.Equal(1, HpBar(Self));
        Assert.True(buff == null);
        Assert.False(Shown("buffSlider"));

        var key = All<Key>()[0];
        // A foe on the key does not take it, and the player's key count stays 0.
        Place(Foe(), key.transform.position);
        Do("wait 0.1");
        Assert.True(key != null);
        Assert.Equal(0, MyConfig.keyNum);

        float speed = Self.GetModifiedState().speed;
        // The speed prop doubles the player's speed for 3 s.
        Place(Self, Obj("speedProp").transform.position);
        Do("wait 0.1");
        Assert.Equal(2 * speed, Self.GetModifiedState().speed, 3);
        Do("wait 3");
        Assert.Equal(speed, Self.GetModifiedState().speed, 3);
    }

    [Fact]
    public void A_carried_buff_stays_with_its_carrier_whoever_brushes_past_and_ends_on_time()
    {
        EnterMatch();
        Begin();
        Place(Self, Vector3.zero);
        float attack = Self.GetModifiedState().attack;
        var model = ModelManager.getInstance().buffModelMap[1];
        var buff = Utils.CreateInstance(Resources.Load<GameObject>("Prefab/" + model.prefab));
        buff.transform.position = Self.transform.position;
        // Buff 1 multiplies the player's attack by attack_add. A foe passing over the player does
        // not take it, and after 10 s the buff is gone and the attack is back.
        buff.GetComponent<BuffCom>().SetModel(model);
        Do("wait 1");
        Assert.Equal(attack * (float)model.attack_add, Self.GetModifiedState().attack, 3);
        var foe = Foe();
        Place(foe, Self.transform.position);
        Do("wait 0.2");
        Place(foe, new Vector3(0, 0, -40));
        Do("wait 9");
        Assert.True(buff == null);
        Assert.Equal(attack, Self.GetModifiedState().attack, 3);
        Assert.False(Shown("buffSlider"));
    }

    [Fact]
    public void The_first_game_shows_the_start_tip_not_the_trial_and_its_click_starts_the_intro()
    {
        Start();
        // A fresh player passes both guide steps into the first match. The start tip shows instead
        // of the trial view, and the aircraft waits at z 80 until btnNoviceStart is clicked.
        Do("wait 1", "click btnNoviceTarget", "wait 1", "click btnNoviceTarget", "wait 3");
        Assert.True(Shown("NoviceStartTip(Clone)"));
        Assert.False(Shown("SkinOnTrialView(Clone)"));
        Do("wait 1");
        Assert.Equal(80, Obj("aircraft").transform.position.z);
        Do("click btnNoviceStart", "wait 1");
        Assert.False(Shown("NoviceStartTip(Clone)"));
        Assert.True(Obj("aircraft").transform.position.z < 79);
    }

    [Fact]
    public void A_round_whose_top_scorer_died_still_ends_in_the_settlement()
    {
        EnterMatch();
        Begin();
        Foe().addExp(5000);
        // Foe() is evaluated while the top scorer is alive, so Foe(1) is the next living foe. The
        // settlement still opens after the top scorer dies.
        Foe().Attacked(10000, Foe(1));
        EndRound(12);
        Assert.True(Shown("SettlementView(Clone)"));
    }
}
