/*
 * Flies each child coin of this view to model.ToPos, launching one every 0.1 s from the last child
 * to the first, and reports progress to the model's handlers as the coins land.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CoinAniView : ViewBase
{
    CoinAniViewModel model;
    public void updateView(CoinAniViewModel model)
    {
        this.model = model;
        StartCoroutine(PlayCoin());
    }

    public IEnumerator PlayCoin()
    {
        int index = 1;
        int count = transform.childCount;

        for (int i = count - 1; i >= 0; --i)
        {
            RectTransform child = transform.GetChild(i).GetComponent<RectTransform>();
            // Every tween lasts 0.5 s, so coins land in launch order and index counts the
            // landings: with 10 coins each landing reports index/10, and the tenth landing calls
            // endHandle and destroys the view.
            child.DOMove(model.ToPos, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
            {
                // With a single coin, the first landing is also the last, so both branches run.
                if (index == 1)
                {
                    model.firstHandle(model.AddCoin);
                    model.progressHandle(model.AddCoin,(float)index/(float)count);
                }
                if (index >= count)
                {
                    model.progressHandle(model.AddCoin, index / count);
                    model.endHandle(model.AddCoin);
                    destroyView();
                }
                else if (index > 1)
                {
                    model.progressHandle(model.AddCoin, (float)index / (float)count);
                }
                ++index;
                AudioManager.Am.PlaySound("get_coins_loop");
                if (MyConfig.FLAG_VIBRATE == SwitchType.On)
                {
                    PlatformManager.Jsb.openVibrateShort();
                }
                // Pulses the coin counter to 1.2 scale and back, 0.05 s each way, then removes the
                // coin that landed.
                model.CoinNode.transform.DOScale(1.2f, 0.05f).OnComplete(delegate () {
                    model.CoinNode.transform.DOScale(1.0f, 0.05f);
                });

                GameObject.Destroy(child.gameObject);
            });
            yield return new WaitForSeconds(0.1f);
        }
    }
}
