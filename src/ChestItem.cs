/*
 * One chest in the key-opening grid. UpdateItem resets it to closed with a given type. OnClick
 * opens it only if it is still closed and a key is held, and it reports the outcome through the
 * callback either way, leaving key spending to the caller.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChestItem : MonoBehaviour
{
    public GameObject closeBox;
    public GameObject openBox;
    public GameObject coinNode;
    public Text coinLabel;
    public GameObject ad;
    public delegate void CallBack(bool isOpen);
    CallBack  callBack;
    bool isOpen = false;
    int type;

    public void UpdateItem(int type)
    {
        this.type = type;
        closeBox.SetActive(true);
        openBox.SetActive(false);
        coinNode.SetActive(false);
    }

    public void SetIsAd(bool show)
    {
        // The ad marker shows only on chests that are still unopened.
        ad.SetActive(show && !isOpen);

    }

    public void SetCallback(CallBack callBack)
    {
        this.callBack = callBack;
    }

    public void OnClick()
    {
        if (!isOpen)
        {
            if (MyConfig.keyNum > 0)
            {
                isOpen = true;
                closeBox.SetActive(false);
                openBox.SetActive(true);
                if (type == 1)
                {
                    // Type 1 chests award 100 to 499 coins, because the integer Random.Range
                    // excludes its maximum; chests of other types open empty.
                    int rewardCoin = UnityEngine.Random.Range(100, 500);
                    coinLabel.text = "x" + rewardCoin;
                    MyConfig.AddScore(rewardCoin, true);
                    coinNode.SetActive(true);
                }
                callBack(true);
            }
            else
            {
                callBack(false);
            }

        }
    }
}
