/*
 * Window base: Init fires the animator's "show" trigger when an animator is set, and Hide and
 * Unhide switch the GameObject off and on.
 */
using UnityEngine;

public class ClosableWindowCtrl : MonoBehaviour {

    public Animator WindowAnimator;

    public virtual void Init()
    {
        if(WindowAnimator != null)
        {
            WindowAnimator.SetTrigger("show");
        }
        
    }
    public virtual void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public virtual void Unhide()
    {
        this.gameObject.SetActive(true);
    }
}
