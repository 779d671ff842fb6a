/*
 * Offers MyConfig.config.AdRewardCoin coins for watching a rewarded video. On success it adds the
 * coins, dispatches PlayCoinAni so CoinPlane animates them, runs the success callback and closes.
 * A failed video shows the failure view and leaves this one open, and closing without watching
 * runs the fail callback instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class FreeCoinView : ViewBase
{
    public Text coinText;

    SuccessCallBack successCallBack;
    FailCallBack failCallBack;
    

    public void SetCallBack(SuccessCallBack successCallBack, FailCallBack failCallBack)
    {
        this.successCallBack = successCallBack;
        this.failCallBack = failCallBack;
    }

    // Start is called before the first frame update
    void Start()
    {
        coinText.text = MyConfig.config.AdRewardCoin.ToString();
    }

    public void OnRewardClick()
    {
        DataReportManager.getInstance().Repert(DataReportEventId.freeCoinClick);
        
        if (PlatformManager.Jsb.getIsCachedVideo())
        {
            PlatformManager.openAdvert(AdvertType.ExcitationVideo, () =>
            {
                MyConfig.AddScore(MyConfig.config.AdRewardCoin, false);
                // This is dispatched after AddScore, so CoinPlane counts up from the previous
                // total to the new one.
                EventDispatcher.GameEvent.DispatchEvent<int>(EventType.PlayCoinAni, MyConfig.config.AdRewardCoin);
                DataReportManager.getInstance().Repert(DataReportEventId.freeCoin);
                if (successCallBack != null)
                {
                    successCallBack();
                }
                destroyView();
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

    public override void OnClick()
    {
        if (failCallBack!=null)
        {
            failCallBack();
        }
        destroyView();
    }

}
