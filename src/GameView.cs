/*
 * The in-game HUD, published through the static Instance. It shows the countdown, the player's
 * kill count, kill notices, keys held, the active buff, the movement tip and a live top-four
 * board, and it owns the off-screen arrows built by BuildDir. Awake registers five event handlers
 * and OnDestroy removes the same five, so the dispatcher never calls a destroyed view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class GameView : MonoBehaviour
{
    public static GameView Instance;
    public Text countDown;
    public Text killNum;
    public GameObject gameRankList;
    public GameObject gameRankItemFab;
    List<GameRankItem> rankItems = new List<GameRankItem>();
    public GameObject keyNode;
    public BuffUI buffUI;
    public GameObject gameTipNode;
    List<CArrowLockAt> dirList = new List<CArrowLockAt>();
    public CArrowLockAt endDir;
    public GameObject newTip;
    private void Awake()
    {
        Instance = this;
        HideNewTip();
        ViewController.getInstance().setCanvas(gameObject);
        UpdateKey(MyConfig.keyNum);
        EventDispatcher.GameEvent.Regist<string, string>(EventType.UpdateKillInfo, UpdateKillNum);
        EventDispatcher.GameEvent.Regist<bool>(EventType.EndMoveState, UpdateMoveTipVisible);
        EventDispatcher.GameEvent.Regist<int>(EventType.UpdateKeyNum, UpdateKey);
        EventDispatcher.GameEvent.Regist(EventType.ChangeCoin, UpdateRankView);
        EventDispatcher.GameEvent.Regist<string,string>(EventType.DinosaurEatDie, DinosaurKillHandle);
        UpdateMoveTipVisible(false);
    }

    private void OnDestroy()
    {
        EventDispatcher.GameEvent.UnRegist<string, string>(EventType.UpdateKillInfo, UpdateKillNum);
        EventDispatcher.GameEvent.UnRegist<bool>(EventType.EndMoveState, UpdateMoveTipVisible);
        EventDispatcher.GameEvent.UnRegist<int>(EventType.UpdateKeyNum, UpdateKey);
        EventDispatcher.GameEvent.UnRegist(EventType.ChangeCoin, UpdateRankView);
        EventDispatcher.GameEvent.UnRegist<string, string>(EventType.DinosaurEatDie, DinosaurKillHandle);
    }

    public void setCountDown(string time)
    {
        countDown.text = time;

    }

    public void UpdateRankList()
    {

    }

    public void UpdateKey(int n)
    {
        // Each key slot's first child is its filled icon, so with 2 keys and 3 slots the first two
        // slots are lit.
        for (int i = 0; i < keyNode.transform.childCount; i++)
        {
            keyNode.transform.GetChild(i).GetChild(0).gameObject.SetActive((i < n));
        }
    }

    public void UpdateKillNum(string dieId = null, string killId = null)
    {
        if (StageCtrl.Instance.killCountMap.ContainsKey(MyConfig.selfUser.userId))
        {
            killNum.text = StageCtrl.Instance.killCountMap[MyConfig.selfUser.userId].ToString();
        }
        else
        {
            killNum.text = "0";
        }

        // Both ids are needed to name the killer and the victim; the notice is built from three
        // segments coloured white, red and white.
        if (dieId != null && killId != null)
        {
            TextModel[] models = new TextModel[3];
            models[0] = new TextModel(StageCtrl.Instance.allRoleMap[killId].GetUserModel().userName, "#FFFFFF");
            models[1] = new TextModel("击杀了", "#FF0000");
            models[2] = new TextModel(StageCtrl.Instance.allRoleMap[dieId].GetUserModel().userName, "#FFFFFF");
            ViewController.getInstance().showTip(models, 2);
        }
    }

    public void DinosaurKillHandle(string dieName, string killName)
    {
        TextModel[] models = new TextModel[3];
        models[0] = new TextModel(killName, "#FFFFFF");
        models[1] = new TextModel("击杀了", "#FF0000");
        models[2] = new TextModel(dieName, "#FFFFFF");
        ViewController.getInstance().showTip(models, 2);
    }

    /// <summary>
    /// Moving dispatches EndMoveState false each frame, so the tip hides once the player moves, and
    /// the new-player tip follows the same visibility.
    /// </summary>
    public void UpdateMoveTipVisible(bool isShow)
    {
        gameTipNode.SetActive(isShow);
        if (isShow)
        {
            ShowNewTip();
        }
        else
        {
            HideNewTip();
        }
    }
    public void UpdateRankView()
    {
        // Nothing is ranked while the game is in the Ready state.
        if (GameState.Ready == GameController.Instance.gameState)
        {
            return;
        }
        List<Role> temp = StageCtrl.Instance.allRoles;
        // Sorts the shared StageCtrl.allRoles list in place, highest score first; the difference
        // is cast to int, so scores less than 1 apart, such as 10.7 and 10.2, compare as equal.
        temp.Sort((Role a, Role b) => {
            return (int)(StageCtrl.Instance.allScoreMap[b.GetUserModel().userId] - StageCtrl.Instance.allScoreMap[a.GetUserModel().userId]);
        });
        int num = temp.Count;
        if (num >= 4)
        {
            num = 4;
        }

        // Rows are created only on a call that finds the list empty, one per role up to four.
        if(gameRankList.transform.childCount == 0)
        {
            for (int i = 0; i < num; i++)
            {
                GameRankItem item = Utils.CreateInstance(gameRankItemFab, gameRankList, true).GetComponent<GameRankItem>();
                rankItems.Add(item);
            }
        }

        UserModel selfUser = GameController.Instance.selfRole.GetUserModel();
        bool inRank = false;
        // The first three rows show the top three, noting whether the player is among them.
        for (int i = 0; i < 3 && i < temp.Count && i < rankItems.Count; i++)
        {
            UserModel item = temp[i].GetUserModel();
            rankItems[i].UpdateItem(i + 1, item);
            if (item.userId == selfUser.userId)
            {
                inRank = true;
            }
        }

        // The fourth row shows fourth place when the player is already in the top three, and
        // otherwise the player's own rank, so a player at index 6 reads 7. temp[3] is tested with
        // Unity's object truthiness, which is false for a destroyed role.
        if (temp.Count > 3 && rankItems.Count > 3 && temp[3])
        {
            if (inRank)
            {
                rankItems[3].UpdateItem(4, temp[3].GetUserModel());
            }
            else {
                int id = 0;
                for (int i = 3; i < temp.Count; i++)
                {
                    if (temp[i].GetUserModel().userId == selfUser.userId)
                    {
                        id = i;
                        break;
                    }
                }
                rankItems[3].UpdateItem(id + 1, selfUser);
            }
        }
    }

    public CArrowLockAt BuildDir(Transform target, Transform self)
    {
        GameObject dirObj = Resources.Load<GameObject>(MyConfig.PrefabDir + "GameDir");
        // Arrows are placed under ViewController's bottom layer and kept in dirList, so UpdateDirs
        // can rebind all of them to a new self transform.
        CArrowLockAt dir = Utils.CreateInstance(dirObj, ViewController.getInstance().GetBottom(), true).GetComponent<CArrowLockAt>();
        dir.SetTarget(target, self);
        dirList.Add(dir);
        return dir;
    }

    public void UpdateDirs(Transform self)
    {
        for (int i = 0;i< dirList.Count;i++)
        {
            dirList[i].SetSelf(self);
        }
    }

    public void ShowNewTip()
    {
        // The new-player tip appears only when GameCount is 1.
        if (MyConfig.GameCount == 1)
        {
            newTip.SetActive(true);
        }
    }

    public void HideNewTip()
    {
        newTip.SetActive(false);

    }
}
