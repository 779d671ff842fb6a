/*
 * A dropped weapon that a role can pick up. Once armed, a role touching it receives this weapon
 * and its old weapon is dropped at this spot. A power-change tip shows for the local player, and
 * this pickup is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PropWeapon : MonoBehaviour
{
    private WeaponModel model;
    public bool isTrigger = false;
    public Transform effectT;
    // Start is called before the first frame update
    void Start()
    {
    }

    public void AddEffect()
    {
        Utils.CreateInstance(Resources.Load<GameObject>(MyConfig.PrefabDir+"weapon_quan"),effectT.gameObject );
    }

    public void setModel(WeaponModel model)
    {
        this.model = model;
        StartCoroutine(SartTrigger());
    }

    /// <summary>
    /// Arms the pickup one second after setModel. Until then, touches are ignored, including from a
    /// role already standing on the spot.
    /// </summary>
    public IEnumerator SartTrigger()
    {
        yield return new WaitForSeconds(1);
        isTrigger = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (isTrigger == false) return;
        if (other.tag == "Role")
        {
            Role role = other.gameObject.GetComponent<Role>();
            WeaponModel oldModel = role.GetWeaponModel();
            // For example, new power 8 over old power 5 shows +3.
            int changePower = model.power - oldModel.power;
            
            role.ResetWeapon(model);
            StageCtrl.Instance.BuildWeapon(oldModel,transform.position);
           

            if (changePower != 0 && role.GetUserModel().userId == MyConfig.selfUser.userId)
            {
                ViewController.getInstance().ShowPowerChangeTip(changePower);
            }
            Destroy(gameObject);
        }
    }

    private void PlayChangeEffect()
    {
    }
}
