/*
 * Stores two callbacks and invokes one from PlayOver and the other from Pace. Calling either
 * before its setter has run throws NullReferenceException.
 */
using UnityEngine;

public class AnimatorPlayCallBack : MonoBehaviour
{
    private CompleteCallBack CallBack;
    private CompleteCallBack PaceCallBack;

    public void SetCallBack(CompleteCallBack c)
    {
        CallBack = c;
    }
    
    public void SetPaceCallBack(CompleteCallBack c)
    {
        PaceCallBack = c;
    }

    public void PlayOver()
    {
        CallBack();
    }

    public void Pace()
    {
        PaceCallBack();
    }
}
