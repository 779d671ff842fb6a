/*
 * Overhead unit display with a name, a level, an HP bar scaled horizontally and an experience bar
 * split into three segments. UpdateView resets it to full HP and empty experience.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UnitItemUI : MonoBehaviour
{
    public TextMeshPro nameLabel;
    public TextMeshPro levelLabel;
    public GameObject hpSp;
    public GameObject exp1Sp;
    public GameObject exp2Sp;
    public GameObject exp3Sp;
    public GameObject hpNode;


    public void UpdateView(UserModel userModel)
    {
        nameLabel.text = userModel.userName;
        SetLevel(userModel.level);
        SetHp(1);
        SetExp(0);
    }

    //设置血量
    public void SetHp(float p, bool isAni = false)
    {
        // HP is a fraction from 0 to 1 used as the bar's x scale, so 0.25 shows a quarter bar.
        // When isAni is set, the change is animated over 0.5 seconds.
        p = Mathf.Clamp(p, 0, 1f);
        if (isAni)
        {
            hpSp.transform.DOScaleX(p, 0.5f);
        }
        else
        {
            hpSp.transform.localScale = new Vector3(p, 1, 1);
        }
    }

    //设置经验
    public void SetExp(float p)
    {
        p = Mathf.Clamp(p, 0, 1f);

        //设置精度图
        if(p <= 0.3)
        {
            exp2Sp.SetActive(false);
            exp3Sp.SetActive(false);
            exp1Sp.transform.localScale = new Vector3(p / 0.3f, 1, 1);
        }
        else if (p <= 0.7)
        {
            exp2Sp.SetActive(true);
            exp1Sp.SetActive(true);
            exp3Sp.SetActive(false);

            exp1Sp.transform.localScale = new Vector3(1, 1, 1);
            exp2Sp.transform.localScale = new Vector3((p- 0.3f) / 0.4f, 1, 1);
        }
        else
        {
            exp2Sp.SetActive(true);
            exp1Sp.SetActive(true);
            exp3Sp.SetActive(true);
            exp1Sp.transform.localScale = new Vector3(1, 1, 1);
            exp2Sp.transform.localScale = new Vector3(1, 1, 1);
            exp3Sp.transform.localScale = new Vector3((p - 0.7f) / 0.3f, 1, 1);
        }
    }

    //设置等级
    public void SetLevel(int level)
    {
        levelLabel.text = level.ToString();
    }

    /// <summary>
    /// 播放HP提示
    /// </summary>
    public void PlayHpTip(string tip,Color color)
    {
        // The tip is placed at hpNode's world position.
        ViewController.getInstance().showHpTip(tip, 
            hpNode.transform.position,color);
    }


}
