/*
 * Reward popup for a star upgrade. It shows the coin reward and the star icons for the user's
 * current star level. SetCallBack must be called first, because the receive, double and close
 * handlers each invoke their callback directly before destroying the view.
 */
using UnityEngine;
using UnityEngine.UI;


public class UpgradeStarView : ViewBase
{

	public Text coinLabel;

	public Image starSp;
	public Image starNumSp;

	//看广告翻倍回调
	public delegate void CallBack();
	private CallBack DoubleCallBack;
	private CallBack ReceiveCallBack;
	private CallBack CloseCallBack;

	private int coin;

	public void SetCoin(int c)
	{
		this.coin = c;
		coinLabel.text = c+"";
		var starModel = ModelManager.getInstance().starModelMap[MyConfig.selfUser.star];
		starSp.sprite = Resources.Load<Sprite>(MyConfig.UIDir+starModel.segment_icon);
		starNumSp.sprite = Resources.Load<Sprite>(MyConfig.UIDir + starModel.segment_num);
	}

	public void SetCallBack(CallBack coubleCallBack, CallBack receiveCallBack, CallBack closeCallBack)
	{
		this.DoubleCallBack = coubleCallBack;
		this.ReceiveCallBack = receiveCallBack;
		this.CloseCallBack = closeCallBack;
	}

	//点击翻倍
	public void OnDoubleClick(string d)
	{
		if (PlatformManager.Jsb.getIsCachedVideo())
		{
			PlatformManager.openAdvert(AdvertType.ExcitationVideo, new SuccessCallBack(() =>
			{
				// d is the multiplier, so coin 100 with d "2" adds and announces 200. The reward
				// is granted only after the video succeeds.
				MyConfig.AddScore(coin * int.Parse(d), false);

				EventDispatcher.GameEvent.DispatchEvent(EventDispatcher.EventId.OpenChestSuccess, coin * int.Parse(d));
				DoubleCallBack();
				destroyView();
			}), new FailCallBack(() =>
			{
				ViewController.getInstance().showAdFailView();
			}));
		}
		else
		{
			ViewController.getInstance().showNoAdView();
		}
	}

	//点击领取
	public void OnReceiveClick()
	{
		// Taking the reward without a video adds and announces the base coin amount only.
		MyConfig.AddScore(coin, true);
		EventDispatcher.GameEvent.DispatchEvent(EventDispatcher.EventId.OpenChestSuccess,coin);
		ReceiveCallBack();
		destroyView();
	}

	public override void OnClick()
	{
		CloseCallBack();
		destroyView();
	}
}
