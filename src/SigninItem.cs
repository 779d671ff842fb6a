/*
 * Fills one day cell of the sign-in calendar from its SigninDayModel: the day number, the reward
 * name and icon, and a marker for days below the current sign-in count. For example, a count of 3
 * marks days 1 and 2.
 */
using UnityEngine;
using UnityEngine.UI;

public class SigninItem : MonoBehaviour
{
    public Text dayLabel;
    public Image iconSp;
    public Text coinLabel;
    public GameObject selectObj;

    public void UpdateItem(SigninDayModel model, int day)
    {
        dayLabel.text = model.id.ToString();
        coinLabel.text = model.name;
        int signinCount = SigninManager.getInstance().getSigninCount();
        selectObj.SetActive(day < signinCount);

        string icon = MyConfig.UIDir + model.signin_icon;
        iconSp.sprite = Resources.Load<Sprite>(icon);
    }
}
