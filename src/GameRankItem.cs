/*
 * Fills one leaderboard row with the rank, the name and the score from StageCtrl's map truncated
 * to an integer, and colours the background by rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameRankItem : MonoBehaviour
{
    public Text rankLabel;
    public Text nameLable;
    public Text scoreLable;
    public Image rankBgImg;

    public void UpdateItem(int rank, UserModel user)
    {
        rankLabel.text = rank.ToString();
        nameLable.text = user.userName;
        scoreLable.text = ((int)StageCtrl.Instance.allScoreMap[user.userId]).ToString();
        Vector3 color = new Vector3();
        if (rank == 1)
        {
            color = new Vector3(255, 152, 59);
        }
        else if (rank == 2)
        {
            color = new Vector3(59, 133, 255);
        }
        else if (rank == 3)
        {
            color = new Vector3(59, 255, 105);
        }
        else
        {
            color = new Vector3(234, 59, 255);
        }
        // Colours are written as 0-255 components and scaled to Unity's 0-1 range, so rank 2
        // becomes about (0.23, 0.52, 1.0).
        color = color / 255;
        rankBgImg.color = new Color(color.x, color.y, color.z);
    }

}
