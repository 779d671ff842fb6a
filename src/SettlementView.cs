/*
 * Shows the end-of-match result: rank, a coin reward of score/10 rounded up, and star progress
 * within the player's segment. UpdateView first records the win or loss on MyConfig and selfUser.
 * The UpdateStarAni coroutine then lights stars one by one from the old count toward the new one.
 * When a segment fills, it opens UpgradeStarView, whose callbacks come back through StarCallBack
 * to carry on in the new segment. Reward or replay buttons appear only after the animation ends
 * without an upgrade popup, and collecting returns to the main scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettlementView : ViewBase
{
    public Text coinLabel;
    public Image starBgImg;
    public Image starNumImg;
    public GameObject starNode;
    public Text rankLabel;
    public GameObject btnDouble;
    public GameObject btnReceive;
    public GameObject btnAgain;

    /// <summary>
    /// Counts the star slots lit so far. It starts at the pre-match starNum and resets to 0 when a
    /// segment upgrade is shown.
    /// </summary>
    private int curStarIndex = 0;
    /// <summary>
    /// Holds the segment being drawn, while lastStarModel holds the segment after this match's
    /// stars were added. The animation runs until the two match and curStarIndex reaches starNum.
    /// </summary>
    private StarModel curStarModel;
    private StarModel lastStarModel;
    private int RewardScore;

    public void UpdateView(int rank, int score)
    {
        SetRewardBtnShow(false);
        
        btnAgain.SetActive(false);
        
        // A score of 95 gives ceil(9.5) = 10 coins. A score of 0 gives 0, which later shows only
        // the replay button.
        RewardScore = (int) Mathf.Ceil(score / 10f);

        rankLabel.text = "第" + rank + "名";
        coinLabel.text = RewardScore.ToString();

        // Read before AddStar below, so the bar starts at the old count and the animation fills in
        // the newly earned stars.
        curStarIndex = MyConfig.selfUser.starNum;
        for (int i = 0; i < curStarIndex; i++)
        {
            starNode.transform.GetChild(i).GetChild(0).gameObject.SetActive(true);
        }

        for (int i = curStarIndex; i < starNode.transform.childCount; i++)
        {
            starNode.transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
        }

        curStarModel = ModelManager.getInstance().starModelMap[MyConfig.selfUser.star];
        UpdateStar(curStarModel);
        if (rank == 1)
        {
            // The streak is read before it is incremented. A streak up to WinningStreakCount1
            // gives one star, up to WinningStreakCount2 gives two, and anything beyond gives
            // three.
            if (MyConfig.WinningStreakCount <= MyConfig.config.WinningStreakCount1)
            {
                MyConfig.selfUser.AddStar(1);
            }
            else if (MyConfig.WinningStreakCount <= MyConfig.config.WinningStreakCount2)
            {
                MyConfig.selfUser.AddStar(2);
            }
            else
            {
                MyConfig.selfUser.AddStar(3);
            }

            MyConfig.AddWinningStreakCount(1);
            MyConfig.AddWinCount(1);
            
            AudioManager.Am.PlaySound("game_win_2");
        }
        else
        {
            MyConfig.ClearWinningStreakCount();
            
            AudioManager.Am.PlaySound("game_over_1");
        }

        lastStarModel = ModelManager.getInstance().starModelMap[MyConfig.selfUser.star];

        StartCoroutine(UpdateStarAni());
    }

    
    private void SetRewardBtnShow(bool show)
    {
        btnDouble.SetActive(show);
        btnReceive.SetActive(show);
    }

    public void StarCallBack()
    {
        UpdateStar(curStarModel);
        StartCoroutine(UpdateStarAni());
    }

    IEnumerator UpdateStarAni()
    {
        float time = 0.5f;
        yield return new WaitForSeconds(time);

        bool isShowUpgrade = false;

        while (true)
        {
            if (curStarModel.id != lastStarModel.id)
            {
                // The old segment is full, so this switches to the new segment, clears every slot
                // and hands over to the upgrade popup. Any of its three callbacks restarts this
                // coroutine through StarCallBack.
                if (curStarIndex >= curStarModel.upgrade_need)
                {
                    curStarModel = lastStarModel;
                    curStarIndex = 0;
                    for (int i = curStarIndex; i < starNode.transform.childCount; i++)
                    {
                        starNode.transform.GetChild(i).GetChild(0).gameObject.SetActive(false);
                    }

                    UpgradeStarView upgradeStarView =
                        (UpgradeStarView) ViewController.getInstance().AddView("UpgradeStarView");
                    upgradeStarView.SetCoin(500);
                    upgradeStarView.SetCallBack(StarCallBack, StarCallBack, StarCallBack);

                    isShowUpgrade = true;
                    break;
                }
                else
                {
                    starNode.transform.GetChild(curStarIndex).GetChild(0).gameObject.SetActive(true);
                    curStarIndex++;
                    
                    AudioManager.Am.PlaySound("get_star_1");
                    
                    yield return new WaitForSeconds(time);
                }
            }
            else
            {
                // Same segment: stop once the lit count matches the player's current starNum.
                if (curStarIndex >= MyConfig.selfUser.starNum)
                {
                    break;
                }
                else
                {
                    starNode.transform.GetChild(curStarIndex).GetChild(0).gameObject.SetActive(true);
                    curStarIndex++;
                    
                    AudioManager.Am.PlaySound("get_star_1");
                    yield return new WaitForSeconds(time);
                }
            }
        }

        if (!isShowUpgrade)
        {
            if (RewardScore > 0)
            {
                SetRewardBtnShow(true);
            }
            else
            {
                btnAgain.SetActive(true);
            }
            
            PlatformManager.Jsb.openAdvert(AdvertType.NativeInsert);
        }
    }

    private void UpdateStar(StarModel starModel)
    {
        starBgImg.sprite = Resources.Load<Sprite>(MyConfig.UIDir + starModel.segment_icon);
        starNumImg.sprite = Resources.Load<Sprite>(MyConfig.UIDir + starModel.segment_num);
    }

    public void OnRewardClick()
    {
        SetRewardBtnShow(false);
        MyConfig.AddScore(RewardScore);
        EventDispatcher.GameEvent.DispatchEvent<int>(EventDispatcher.EventId.OpenChestSuccess, RewardScore);
        
        StartCoroutine(IntoMain(2));
    }
    
    public void OnDoubleRewardClick()
    {
        DataReportManager.getInstance().Repert(DataReportEventId.revivalClick);
        if (PlatformManager.Jsb.getIsCachedVideo())
        {
            PlatformManager.openAdvert(AdvertType.ExcitationVideo, () =>
            {
                SetRewardBtnShow(false);
                // The video option pays five times the base reward.
                MyConfig.AddScore(RewardScore * 5);

                EventDispatcher.GameEvent.DispatchEvent<int>(EventDispatcher.EventId.OpenChestSuccess,
                    RewardScore * 5);
                
                DataReportManager.getInstance().Repert(DataReportEventId.reward);

                StartCoroutine(IntoMain(2));
            }, () =>
            {
                ViewController.getInstance().showAdFailView();
            });
        }
        else
        {
            ViewController.getInstance().showNoAdView();
        }
    }

    public void OnAgainClick()
    {
        StartCoroutine(IntoMain(0.01f));
    }

    /// <summary>
    /// Waits the given number of seconds before loading the main scene: two after a reward, almost
    /// none for a replay.
    /// </summary>
    public IEnumerator IntoMain(float time)
    {
        yield return new WaitForSeconds(time);
        LoadManager.LoadScene(LoadManager.MainSceneName);
    }
}
