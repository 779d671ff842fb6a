/*
 * Smoothly follows a target at a fixed offset in LateUpdate, after the frame's movement, once
 * following is switched on. It also exposes a global Instance set in Awake, an instant snap and a
 * DOTween shake.
 */
using DG.Tweening;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public float moveSpeed = 1;

    public Vector3 offect;
    
    public Transform target;

    private Vector3 currentVelocity = Vector3.zero;

    public float smoothTime = 1f;

    public static CameraFollow Instance;

    private bool isStartFollow;

    public void SetStartFollow(bool isf)
    {
        isStartFollow = isf;
    }

    public void setTarget(Transform t)
    {
        target = t;
    }

    public void ResetPos()
    {
        transform.position = target.position + offect;
    }

    public void Awake()
    {
        Instance = this;
    }
    
    private bool isMoveToEnd;
    
    public void SetIsMoveToEnd(bool isE)
    {
        isMoveToEnd = isE;
    }

    private void LateUpdate()
    {
        if (target && isStartFollow)
        {
            // While moving to the end, the smoothing time is half of GameStartAniTime instead of
            // smoothTime; both modes share currentVelocity.
            if (isMoveToEnd)
            {
                transform.position = Vector3.SmoothDamp(transform.position, target.position + offect, ref currentVelocity, (float)MyConfig.config.GameStartAniTime/2);
            }
            else
            {
                transform.position = Vector3.SmoothDamp(transform.position, target.position + offect, ref currentVelocity, smoothTime);
            }
        }
  
    }

    /// <summary>
    /// Shakes for 0.8 s with strength 1 and 10 vibrations, fading out.
    /// </summary>
    public void PlayShake()
    {
        transform.DOShakePosition(0.8f, 1f, 10, 90, false, true);
    }
}
