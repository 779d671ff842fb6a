/*
 * Shows a sign-in calendar whose cells come from signinModelMap, keyed by day 1 up to
 * items.Length. The claim buttons are hidden once today's sign-in is done. A claim, direct or
 * after a rewarded video with a multiplier, looks up the model for the current count, advances the
 * count, adds gold and any skin, shows a tip, dispatches events and closes the view. After the
 * opening animation, a one-time tutorial points at the ad button.
 */
using UnityEngine;
using UnityEngine.UI;

public class SigninView : ViewBase
{
    public SigninItem[] items;
    public GameObject btnReceive;
    public GameObject btnAd;

    void Start()
    {
        UpdateView();
        
        PlayOpen(()=>{
            InitNovice();
        });
    }

    public void UpdateView()
    {
        for (int i = 0; i < items.Length; i++)
        {
            int day = i + 1;
            items[i].UpdateItem(ModelManager.getInstance().signinModelMap[day], day);
        }

        bool isSignin = SigninManager.getInstance().getIsSignin();
        btnReceive.SetActive(!isSignin);
        btnAd.SetActive(!isSignin);
    }

    public void InitNovice()
    {
        if (!PlayerPrefs.HasKey("SigninShowNovice"))
        {
            // The key is set before the tutorial opens, so later openings of this view skip it.
            PlayerPrefs.SetInt("SigninShowNovice", 1);
            RectTransform rectTransform = btnAd.GetComponent<RectTransform>();

            ViewController.getInstance().showNoviceView(rectTransform, false);
        }
    }

    public void onReceiveClick()
    {
        // Looked up before signinCount() advances the count. With a count of 2, the day-2 reward
        // is paid, which is the first cell not yet marked.
        SigninDayModel model = ModelManager.getInstance().signinModelMap[SigninManager.getInstance().getSigninCount()];
        
        SigninManager.getInstance().signinCount();
        
        MyConfig.AddScore(model.reward_gold);
        
        EventDispatcher.GameEvent.DispatchEvent<int>(EventDispatcher.EventId.OpenChestSuccess, model.reward_gold);

        if (model.reward_skinid != 0)
        {
            SkinManager.getInstance().unlockSkin(model.reward_skinid);
        }

        ViewController.getInstance().showTip(model.destext, 2);

        UpdateView();

        // Reports how many times the reward was paid: 1 here, and count for the video claim.
        EventDispatcher.GameEvent.DispatchEvent<int>(EventDispatcher.EventId.SigninCount,1);
        destroyView();
    }

    public void onDoubleReceiveClick(int count)
    {
        DataReportManager.getInstance().Repert(DataReportEventId.signinClick);
        if (PlatformManager.Jsb.getIsCachedVideo())
        {
            PlatformManager.openAdvert(AdvertType.ExcitationVideo, () =>
            {
                // Looked up inside the success callback, so the count is read when the video
                // completes, not when the button is pressed.
                SigninDayModel model =
                    ModelManager.getInstance().signinModelMap[SigninManager.getInstance().getSigninCount()];

                SigninManager.getInstance().signinCount();

                if (model.reward_skinid != 0)
                {
                    SkinManager.getInstance().unlockSkin(model.reward_skinid);
                }

                // Gold is multiplied by count, so 50 gold with count 2 pays 100. The skin unlock
                // is not multiplied.
                MyConfig.AddScore(model.reward_gold * count);
                
                EventDispatcher.GameEvent.DispatchEvent<int>(EventDispatcher.EventId.OpenChestSuccess,
                    model.reward_gold * count);


                ViewController.getInstance().showTip(model.destext_video, 2);

                UpdateView();

                DataReportManager.getInstance().Repert(DataReportEventId.signin);
                EventDispatcher.GameEvent.DispatchEvent<int>(EventDispatcher.EventId.SigninCount,count);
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
}
