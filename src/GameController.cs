/*
 * Runs one timed match. While the state is Game, Update counts the time down, refreshes the clock,
 * warns about and then triggers zone shrinks and dinosaur spawns on whole-second boundaries, and
 * periodically asks the stage to plant trees near the player. Awake registers the GameOver, Revive
 * and TimeOver handlers, and OnDestroy removes the same three. Ending the match sets the state to
 * GameOver, which freezes the countdown. Coroutines then open the revive, chest or settlement
 * views.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GPUInstancer;
using UnityEngine;


public class GameController : MonoBehaviour
{
    /// <summary>
    /// Seconds left in the match. Awake replaces the 180 default with the configured GameTime.
    /// </summary>
    private float gameTime = 180;

    public static GameController Instance;
    public TimeMove aircraft;
    public Role selfRole;
    public float protectionRange = 130;
    public GameState gameState;
    public GameView gameView;
    public Transform protection;
    public MeshRenderer mask;
    /// <summary>
    /// Whole second seen in the previous game frame, so the per-second triggers fire once rather
    /// than every frame. Because it starts at 0, the first game frame always counts as a new
    /// second.
    /// </summary>
    public int lastTime = 0;
    /// <summary>
    /// Current zone size. protectionRange stays the full size that each shrink step and the mask
    /// ratio are based on.
    /// </summary>
    public float curProtectionRange;
    
    public int KillNum;
    void Awake()
    {
        Instance = this;
        curProtectionRange = protectionRange;
        EventDispatcher.GameEvent.Regist<bool>(EventType.GameOver, GameOver);
        EventDispatcher.GameEvent.Regist(EventType.Revive, ReviveHandle);
        EventDispatcher.GameEvent.Regist(EventType.TimeOver, TimeOverHandle);
        gameTime = MyConfig.config.GameTime;
        DataReportManager.getInstance().RepertByTime(DataReportEventId.loadScene,MyConfig.ResetCurTime());
    }

    void Start()
    {
        GameView.Instance.UpdateKillNum(null,null);
        AudioManager.Am.PlayMusic("bgm_war_1");
        UpdateTime();
    }

    void OnDestroy()
    {
        EventDispatcher.GameEvent.UnRegist<bool>(EventType.GameOver, GameOver);
        EventDispatcher.GameEvent.UnRegist(EventType.Revive, ReviveHandle);
        EventDispatcher.GameEvent.UnRegist(EventType.TimeOver, TimeOverHandle);
    }

    float checkBuildTreeTime = 0;
    void Update()
    {
        if (gameState == GameState.Game)
        {

            float time = Time.deltaTime;
            gameTime -= time;
            // TimeOverHandle switches the state to GameOver, so this branch runs only once. The
            // clamp keeps the clock from going negative.
            if (gameTime <= 0)
            {
                TimeOverHandle();
                gameTime = 0;
            }

           
            int curTime = (int) gameTime;
            UpdateTime();


            // Runs before lastTime is updated below, so its own curTime != lastTime checks compare
            // against the previous frame's second.
            UpdateBuildDinosaur();
            // Example with an interval of 30: the warning shows at 35 and 65 seconds left, and
            // shrinking starts at 30 and 60. The warning at 5 seconds left is skipped.
            int curTimeNarrow = curTime % MyConfig.config.NarrowProtectionIntervalTime;
            if (curTime != lastTime)
            {
                if (curTimeNarrow == 5 && curTime != 5)
                {
                    ViewController.getInstance().showTip("5秒后开始缩小范围", 2);
                }

                if (curTimeNarrow == 0)
                {
                    StartCoroutine(NarrowProtection());
                }

                if (curTime == 30)
                {
                    ViewController.getInstance().showTip("救援直升机降落了，请所有幸存者立即前往。", 2);
                }
                else if (curTime == 28)
                {
                    ViewController.getInstance().showTip("恐龙被激怒了，他们现在非常疯狂。", 2);
                }
            }

            lastTime = curTime;

            checkBuildTreeTime += time;
            // Resetting to 0 drops the frame's leftover time. The player position is truncated to
            // whole units before the stage check.
            if (checkBuildTreeTime >= MyConfig.config.CheckBuildTreeTime)
            {
                checkBuildTreeTime = 0;
                StageCtrl.Instance.CheckPosCreateTree((int) selfRole.transform.position.x,
                    (int) selfRole.transform.position.z);
            } 
        }
    }

    private void UpdateBuildDinosaur()
    {
        int curTime = (int) gameTime;
        int curTimeBuild = curTime % MyConfig.config.BuildDinosaurTime;
        if (curTimeBuild == 5&&curTime!=lastTime&&curTime!=5)
        {
            ViewController.getInstance().showTipAndPlayScale("恐龙开始觅食，请小心应对");
        }  
        else if (curTimeBuild == 0 && curTime!=lastTime)
        {
            Vector3 targetPos = CameraFollow.Instance.transform.position;
            int count = MyConfig.config.BuildDinosaurCount;
            // Lays the dinosaurs out 4 units apart, starting left of the camera. count / 2 is
            // integer division, so 5 dinosaurs sit at camera x -8 to +8 and 4 sit at -8 to +4.
            targetPos.x -= count / 2 * 4;
            targetPos.z += 1.5f;
            for (int i = 0; i < count; i++)
            {
                var data=ModelManager.getInstance().getRanDinosaurByType(DinosaurType.Small);
                StageCtrl.Instance.BuildDinosaur(
                    targetPos,
                    data.prefab).AddComponent<ChasingPeopleDinosaur>().SetModel(data);
                targetPos.x += 4;
            }
            if (MyConfig.FLAG_VIBRATE == SwitchType.On) PlatformManager.Jsb.openVibrateShort();
            AudioManager.Am.PlaySound("roar");
            CameraFollow.Instance.PlayShake();
        }
    }


    /// <summary>
    /// Builds zero-padded mm:ss, e.g. 125 seconds gives "02:05". Minutes of 10 or more are not
    /// padded.
    /// </summary>
    private void UpdateTime()
    {
        

        int curTime = (int) gameTime;
        string countDown = "";
        int minutes = curTime / 60;
        int seconds = curTime - minutes * 60;
        countDown = minutes >= 10 ? "" + minutes : "0" + minutes;
        countDown += ":";
        countDown += seconds >= 10 ? "" + seconds : "0" + seconds;
        gameView.setCountDown(countDown);
    }

    private IEnumerator NarrowProtection()
    {
        
        // Each step is a fraction of the full range, not the current one, so every shrink removes
        // the same amount: range 130 and percent 0.1 give 130, 117, 104.
        float targetRange = curProtectionRange - (protectionRange * (float) MyConfig.config.NarrowProtectionPercent);
        while (true)
        {
            // Shrinks at 5 units per second. MoveTowards lands exactly on targetRange, which lets
            // the equality check below end the loop.
            curProtectionRange =
                Mathf.MoveTowards(curProtectionRange, targetRange, Time.deltaTime * 5);
            protection.localScale = new Vector3(curProtectionRange, protection.localScale.y,
                curProtectionRange);
            float per = curProtectionRange / protectionRange;
            // per is the share of the full range still left. The expression equals 0.34 * per *
            // per, giving 0.34 at full size and 0.085 at half size.
            mask.material.SetFloat("_MinRadius", per * (0.34f - 0.02f * (1 - per) *17));
            if (curProtectionRange == targetRange)
            {
                break;
            }

            yield return new WaitForSeconds(Time.deltaTime);
        }

        // 处理超出圈的
        StageCtrl.Instance.UpdateOut();
    }

    public void ChangeGameState(GameState gameState)
    {
        this.gameState = gameState;
    }

    /// <summary>
    /// A death opens the revive view after 2 seconds. Otherwise, at least 3 keys shows the chest
    /// view before the settlement, and fewer keys go straight to the settlement after 2 seconds.
    /// </summary>
    public void GameOver(bool isDie)
    {
        ChangeGameState(GameState.GameOver);
        if (isDie)
        {
            if (MyConfig.FLAG_VIBRATE == SwitchType.On) PlatformManager.Jsb.openVibrateShort();
            StartCoroutine(ShowDieView());
        }
        else
        {
            if (MyConfig.keyNum >= 3)
            {
                StartCoroutine(ShowChestView());
            }
            else
            {
                StartCoroutine(ShowSettlementView(2f));
            }
        }

        GameView.Instance.UpdateMoveTipVisible(false);
    }

    public void TimeOverHandle()
    {
        
        GameView.Instance.UpdateMoveTipVisible(false);
        StageCtrl.Instance.StopAllAIAction();
        selfRole.ChangeMove(false);
        ChangeGameState(GameState.GameOver);
        StartCoroutine(SuspendTime());
    }

    /// <summary>
    /// Names the first living role in allRoles as the winner. After 3 seconds it puts the aircraft
    /// at the origin and the winner 5 units behind it. Once the role faces the aircraft, the
    /// aircraft lifts to height 10 over 5 seconds and GameOver(false) runs the end views.
    /// </summary>
    public IEnumerator SuspendTime()
    {
        Role role = StageCtrl.Instance.allRoles.Find(r => !r.GetIsDie());
        ViewController.getInstance().showTip(role.GetUserModel().userName + "获得了胜利!", 3);
        GameOverlayWindowCtrl.instance.NavigatorJoystickComponent.Hide();
        yield return new WaitForSeconds(3);
        CameraFollow.Instance.setTarget(aircraft.transform);
        aircraft.transform.position = Vector3.zero;
        role.transform.position = new Vector3(0, 0, -5);
        role.FacingAircraft(delegate
        {
            CameraFollow.Instance.setTarget(null);
            Vector3[] v = new Vector3[1];
            float[] ts = new float[1];
            v[0] = new Vector3(0, 10, 0);
            ts[0] = 5;
            aircraft.StartMove(v, ts);
            GameOver(false);
        });
    }

    public IEnumerator ShowDieView()
    {
        yield return new WaitForSeconds(2);
        ViewController.getInstance().AddView("ReviveView", false);
    }

    public IEnumerator ShowSettlementView(float time)
    {
        yield return new WaitForSeconds(time);
        if (MyConfig.FLAG_VIBRATE == SwitchType.On) PlatformManager.Jsb.openVibrateShort();

        gameView.UpdateRankView();
        // 显示结算界面(只显示本人数据结算界面)
        int roleScore = 0;
        // With a score, the rank is the player's index in allRoles plus one, so it follows that
        // list's order. Without a score, the rank is the number of scored entries.
        int rank = 1;
        if (StageCtrl.Instance.allScoreMap.ContainsKey(MyConfig.selfUser.userId))
        {
            roleScore = (int) StageCtrl.Instance.allScoreMap[MyConfig.selfUser.userId];
            for (int i = 0; i < StageCtrl.Instance.allRoles.Count; i++)
            {
                if (StageCtrl.Instance.allRoles[i].GetUserModel().userId == MyConfig.selfUser.userId)
                {
                    rank = i + 1;
                    break;
                }
            }
        }
        else
        {
            rank = StageCtrl.Instance.allScoreMap.Count;
        }
        
        ViewController.getInstance().showSettlementView(rank, roleScore);
        SkinManager.getInstance().ClearTrialId();
        
        // Reports the seconds played, e.g. 180 configured with 42.7 left gives 138.
        DataReportManager.getInstance().RepertByTime(DataReportEventId.gameComplete,MyConfig.config.GameTime - (int) gameTime);
    }

    public IEnumerator ShowChestView()
    {
        yield return new WaitForSeconds(2);
        ViewController.getInstance().showChestView(delegate { StartCoroutine(ShowSettlementView(0.05f)); });
    }

    public void ReviveHandle()
    {
        ChangeGameState(GameState.Game);
        selfRole.Revive();
    }

    /// <summary>
    /// Two legs: first to the point over the origin at the aircraft's current height, then down to
    /// the origin. Each leg lasts gameTime / 2 - 1 seconds, so with 180 seconds left each takes 89.
    /// </summary>
    public void showGameView()
    {
        EventDispatcher.GameEvent.DispatchEvent<bool>(EventType.ControlUI,true);
        CameraFollow.Instance.SetIsMoveToEnd(false);
        Vector3[] v = new Vector3[2];
        v[0] = new Vector3(0, aircraft.transform.position.y, 0);
        v[1] = new Vector3(0, 0, 0);
        float[] ts = new float[2];
        ts[0] = gameTime / 2 - 1;
        ts[1] = gameTime / 2 - 1;
        aircraft.StartMove(v, ts);
    }
    public void StartGame()
    {
        ChangeGameState(GameState.Game);
        
        DataReportManager.getInstance().RepertByLevel(DataReportEventId.gameStart, MyConfig.GameCount);
    }
}
