/*
 * Offers a revive before game over, with a ten-second countdown shown as text and as a fill.
 * Paying ReviveCoin from ZScore, or watching a cached rewarded video, dispatches Revive and closes
 * the view. If the timer runs out, or OnClick is called, GameOver is dispatched with false. isStop
 * pauses the countdown while an ad plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviveView : ViewBase
{
    public Text countDownLabel;
    public Image countDownImg;
    public Text coinLabel;

    private float count = 10;

    public bool isStop;

    void Start()
    {
        coinLabel.text = MyConfig.config.ReviveCoin.ToString();
    }

    void Update()
    {
        if (!isStop)
        {
            count -= Time.deltaTime;
            if (count <= 0)
            {
                count = 0;
                OnClick();
            }
            // The cast truncates, so 9.7 seconds left shows as 9. fillAmount goes from 1 down to 0
            // over the ten seconds.
            countDownLabel.text = ((int) count).ToString();
            countDownImg.fillAmount = count / 10;
        }
    }

    public void onAdClick()
    {
        DataReportManager.getInstance().Repert(DataReportEventId.revivalClick);
        if (PlatformManager.Jsb.getIsCachedVideo())
        {
            isStop = true;
            PlatformManager.openAdvert(AdvertType.ExcitationVideo, () =>
            {
                EventDispatcher.GameEvent.DispatchEvent(EventDispatcher.EventId.Revive);

                ViewController.getInstance().showTip("复活成功！无敌两秒",2f);
                
                DataReportManager.getInstance().Repert(DataReportEventId.revival);
                destroyView();
            }, () =>
            {
                // When the ad fails, the countdown resumes from where it paused.
                isStop = false;
                ViewController.getInstance().showAdFailView();
            });
        }
        else
        {
            ViewController.getInstance().showNoAdView();
        }
        
    }

    public void onCoinClick()
    {
        if(MyConfig.ZScore>=MyConfig.config.ReviveCoin)
        {
            MyConfig.AddScore(-MyConfig.config.ReviveCoin, true);
            EventDispatcher.GameEvent.DispatchEvent(EventDispatcher.EventId.Revive);

            ViewController.getInstance().showTip("复活成功！无敌两秒",2f);
            destroyView();
        }
        else
        {
            // With too little score, the free-coin view opens instead and the countdown keeps
            // running.
            ViewController.getInstance().showFreeCoinView();
        }
    }

    public override void OnClick()
    {
        EventDispatcher.GameEvent.DispatchEvent<bool>(EventDispatcher.EventId.GameOver, false);
        destroyView();
    }
}
