/*
 * A buff pickup: the first Role to touch it receives the buff, after which the pickup follows that
 * role, counts down the model's duration, fires a per-second callback, and finally removes the
 * buff and destroys itself.
 */
using UnityEngine;

public class BuffCom : MonoBehaviour
{
    private BuffModel model;

    private float cd;

    private int lastCd;

    private BuffCallBack target;

    public void SetModel(BuffModel m)
    {
        model = m;
        cd = (float)m.duration;
        lastCd = (int) cd;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (target == null && other.tag == "Role")
        {
            Role role = other.GetComponent<Role>();
            role.AddBuff(this,model);
            target = role;
            if (GameController.Instance.selfRole == role)
            {
                GameView.Instance.buffUI.UpdateView(model);
            }
            
        }
    }

    /// <summary>
    /// Clears the buff UI only when the holder is the local player's role.
    /// </summary>
    public void MyClear()
    {
        if (GameController.Instance.selfRole == (Role) target)
        {
            GameView.Instance.buffUI.MyClear();
        }

        Destroy(gameObject);
    }

    private void Update()
    {
        if (target != null && transform != null)
        {
            cd -= Time.deltaTime;
            if (cd <= 0)
            {
                cd = 0;
                target.SubBuff(this,model);
                MyClear();
                return;
            }

            // Fires when the countdown crosses a whole second, e.g. duration 3 gives lastCd 3, and
            // cd 2.98 truncates to 2.
            if ((int) cd != lastCd)
            {
                target.BuffSecondCallBack(this,model);
            }
            transform.position = target.GetBuffPos();
            lastCd = (int) cd;
        }
    }
}
