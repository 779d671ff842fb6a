/*
 * A coin counter that shows MyConfig.ZScore and refreshes it on ChangeCoin. On PlayCoinAni it
 * builds a CoinAniViewModel aimed at its own position, so the coin animation counts up here.
 * Handlers are registered in Start and removed in OnDestroy, so the dispatcher does not call a
 * destroyed object.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinPlane : MonoBehaviour
{
    public Text coinText;
    // Start is called before the first frame update
    void Start()
    {
        coinText.text = MyConfig.ZScore.ToString();
        EventDispatcher.GameEvent.Regist(EventType.ChangeCoin, ChangeCoin);
        EventDispatcher.GameEvent.Regist<int>(EventType.PlayCoinAni, OnChangeCoinHandle);
    }

    public void ChangeCoin()
    {
        coinText.text = MyConfig.ZScore.ToString();

    }

    public void OnDestroy()
    {
        EventDispatcher.GameEvent.UnRegist(EventType.ChangeCoin, ChangeCoin);
        EventDispatcher.GameEvent.UnRegist<int>(EventType.PlayCoinAni, OnChangeCoinHandle);
    }


    public void OnChangeCoinHandle(int addCoin)
    {
        
        CoinAniViewModel model = new CoinAniViewModel();
        model.AddCoin = addCoin;
        model.CoinNode = this.gameObject;
        model.endHandle = coinEndHandle;
        model.firstHandle = coinFirstHandle;
        model.progressHandle = coinProgreeHandle;
        RectTransform r = GetComponent<RectTransform>();
        model.ToPos = r.position;
        ViewController.getInstance().showCoinAniView(model);
    }
    public void coinFirstHandle(int c)
    {
    }

    public void coinProgreeHandle(int c, float p)
    {
        // ZScore is expected to include c already, since FreeCoinView adds the coins before
        // dispatching, so the text climbs from the old total: ZScore 1500, c 300 and p 0.5 show
        // 1350.
        coinText.text = (MyConfig.ZScore-c + Mathf.Floor(c * p)).ToString(); 
    }

    public void coinEndHandle(int c)
    {
    }
}
