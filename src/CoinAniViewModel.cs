/*
 * Plain data bundle: a target position, a coin amount, a GameObject and three handler fields.
 */
using UnityEngine;

public class CoinAniViewModel
{
    public Vector3 ToPos;
    public int AddCoin;
    public GameObject CoinNode;
    public FirstHandle firstHandle;
    public ProgressHandle progressHandle;
    public EndHandle endHandle;
}
