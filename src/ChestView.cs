/*
 * A chest-opening screen with nine chests. Start builds them, gives each a random type 0, 1 or 2,
 * and wires their clicks to ItemClick, which spends one key per opened chest. When the keys run
 * out, the reward and close buttons appear and every unopened chest shows its ad marker, and a
 * rewarded video then grants three more keys. Closing runs the completion callback and destroys
 * the view.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChestView : ViewBase
{
    public GameObject chestItemFab;
    public GameObject listNode;
    public GameObject btnReward;
    public GameObject btnClose;
    List<ChestItem> chestItems = new List<ChestItem>();


    CompleteCallBack callBack;
    void Start()
    {
        for (int i = 0; i < 9; i++)
        {
            ChestItem item = Utils.CreateInstance(chestItemFab, listNode, true).GetComponent<ChestItem>();
            item.UpdateItem(UnityEngine.Random.Range(0,3));
            item.SetCallback(ItemClick);
            chestItems.Add(item);
        }
        btnReward.SetActive(false);
        btnClose.SetActive(false);
        updateItems();
    }

    public void ItemClick(bool success)
    {
        if (success)
        {
            MyConfig.AddKeyNum(-1);
            if (MyConfig.keyNum <= 0)
            {// 没钥匙
                btnReward.SetActive(true);
                btnClose.SetActive(true);
                updateItems();
            }
        }
        else
        {
            // A click with no keys left goes straight to the video offer.
            OnRewardClick();
        }
    }

    public void OnRewardClick()
    {
        if (PlatformManager.Jsb.getIsCachedVideo())
        {
            PlatformManager.openAdvert(AdvertType.ExcitationVideo, () =>
            {
                MyConfig.AddKeyNum(3);
                // Keys are now above zero, so updateItems hides the ad markers, while the close
                // button stays visible.
                btnReward.SetActive(false);
                updateItems();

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

    public void updateItems()
    {
        for (int i = 0; i < chestItems.Count; i++)
        {
            chestItems[i].SetIsAd(MyConfig.keyNum == 0);
        }
    }

    public void SetCallBack(CompleteCallBack c)
    {
        callBack = c;
    }

    public override void OnClick()
    {
        if (callBack!= null)
        {
            callBack();
        }
        destroyView();
    }
}
