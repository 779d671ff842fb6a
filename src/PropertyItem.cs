/*
 * A Unity UI row for one growth stat that shows the stat's multiplier and its coin price, and
 * upgrades the stat on click. When the player has enough coins (MyConfig.ZScore), the upgrade is
 * bought with coins; otherwise a rewarded video is offered, and the upgrade is granted in its
 * success callback. The row redraws itself through updateItem whenever the ChangeGameCoin event
 * fires, and it subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine.UI;

public class PropertyItem :UnityEngine.MonoBehaviour
{
    public Text desLabel;
    public Text coinLabel;
    public UnityEngine.GameObject coinSp;
    public UnityEngine.GameObject adSp;
    public GrowType growType;
    public UnityEngine.GameObject red;
    /// <summary>
    /// Subscribing here, rather than at creation, pairs the listener with its removal in OnDestroy.
    /// </summary>
    private void Start()
    {
        EventDispatcher.GameEvent.Regist(EventName.ChangeGameCoin, new Act(ChangeCoin));
    }
    /// <summary>
    /// Reads the model for growType and turns its percent into a label, so an attack_percent of
    /// 0.15 shows "X15%". With ZScore 120 and a cost of 100, the coin icon and the red marker show
    /// and the ad icon hides; with ZScore 80, only the ad icon shows.
    /// </summary>
    public void updateItem()
    {
        
        GrowModel growModel = MyConfig.selfUser.getGrowModelByType(growType);
        string str = "";
        int NeedCoin = 0;
        if (growType == GrowType.Attack)
        {
            str = "X"+(growModel.attack_percent*100)+"%";
            NeedCoin =growModel.gold_attack_cost;
        }
        else if (growType == GrowType.Hp)
        {
            str = "X"+ (growModel.hp_percent * 100) + "%";
            NeedCoin = growModel.gold_hp_cost;
        }
        else if (growType == GrowType.Speed)
        {
            str = "X" + (growModel.speed_percent*100) + "%";
            NeedCoin = growModel.gold_speed_cost;
        }
        desLabel.text = str;
        coinLabel.text = NeedCoin.ToString();
        // A growType outside these three leaves NeedCoin at 0, so the item counts as affordable
        // whenever ZScore is zero or more.
        bool isActive = MyConfig.ZScore >= NeedCoin;
        coinSp.SetActive(isActive);
        adSp.SetActive(!isActive);
        red.SetActive(MyConfig.ZScore>=NeedCoin);
    }
    public void onCllick()
    {
        GrowModel growModel = MyConfig.selfUser.getGrowModelByType(growType);
        // The attack cost is the default, so any type other than Hp or Speed is priced as Attack.
        int needCoin = growModel.gold_attack_cost;
        if (growType == GrowType.Hp)
        {
            needCoin = growModel.gold_hp_cost;
        }
        else if (growType == GrowType.Speed)
        {
            needCoin = growModel.gold_speed_cost;
        }
        if (MyConfig.ZScore >= needCoin)
        {
            ViewController.getInstance().showTip("升级成功", 2.0f);
            // The level is raised before the coins are taken, but the amount taken is the price
            // read from growModel before that call.
            MyConfig.selfUser.upgradeLevelByType(growType, 1);
            if (growType == GrowType.Attack)
            {
                MyConfig.AddScore(-growModel.gold_attack_cost, true);
            }else if (growType == GrowType.Hp)
            {
                MyConfig.AddScore(-growModel.gold_hp_cost, true);
            }
            else if (growType == GrowType.Speed)
            {
                MyConfig.AddScore(-growModel.gold_speed_cost, true);
            }
        }else
        {
            if (growType == GrowType.Attack)
            {
                DataReportManager.getInstance().Repert(DataReportEventId.actUpClick);
            }
            else if (growType == GrowType.Hp)
            {
                DataReportManager.getInstance().Repert(DataReportEventId.hpUpClick);
            }
            else if (growType == GrowType.Speed)
            {
                DataReportManager.getInstance().Repert(DataReportEventId.speedUpClick);
            }
            // The ad is offered only if a video is already cached; otherwise the no-ad view is
            // shown and nothing is upgraded.
            if (PlatformManager.Jsb.getIsCachedVideo())
            {
                UnityEngine.Debug.Log("广告升级");
                PlatformManager.openAdvert(AdvertType.ExcitationVideo, sbCallBack, fbCallBack);
            }else
            {
                ViewController.getInstance().showNoAdView();
            }
        }
    }

    /// <summary>
    /// Runs when the rewarded video succeeds: it grants one level with no coin cost and redraws
    /// this item directly.
    /// </summary>
    private void sbCallBack()
    {
        MyConfig.selfUser.upgradeLevelByType(growType, 1);
        updateItem();
        ViewController.getInstance().showTip("升级成功", 3.0f);
        if (growType == GrowType.Attack)
        {
            DataReportManager.getInstance().Repert(DataReportEventId.actUp);
        }
        else if (growType == GrowType.Hp)
        {
            DataReportManager.getInstance().Repert(DataReportEventId.hpUp);
        }
        else if (growType == GrowType.Speed)
        {
            DataReportManager.getInstance().Repert(DataReportEventId.speedUp);
        }
    }

    private void fbCallBack()
    {
        UnityEngine.Debug.Log("广告失败");
        ViewController.getInstance().showAdFailView();


    }
    public void ChangeCoin()
    {
        updateItem();

    }
    public void OnDestroy()
    {
        EventDispatcher.GameEvent.UnRegist(EventName.ChangeGameCoin, new Act(ChangeCoin));
    }


}
