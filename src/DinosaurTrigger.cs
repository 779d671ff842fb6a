/*
 * A one-time spawn zone. When the player's own role enters its trigger, it builds a random
 * dinosaur of the configured type at its position and turns it into a DinosaurMax guarding that
 * spot. The zone then destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class DinosaurTrigger : MonoBehaviour
{
    public DinosaurType dinosaurType;
    public List<Vector3> posList;
    bool isBuild = false;
    public void Awake()
    {
        // Child transforms supply the roaming path points that are later passed to SetPos.
        for (int i = 0; i < transform.childCount; i++)
        {
            posList.Add(transform.GetChild(i).position);
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Role" && !isBuild && other.GetComponent<Role>() == GameController.Instance.selfRole)
        {
            // Setting isBuild first keeps further trigger events from spawning a second dinosaur.
            isBuild = true;
            DinosaurModel dinosaurModel = ModelManager.getInstance().getRanDinosaurByType(dinosaurType);
            DinosaurMax dinosaurMax =   StageCtrl.Instance.BuildDinosaur(transform.position, dinosaurModel.prefab).AddComponent<DinosaurMax>();
            dinosaurMax.SetModel(dinosaurModel);
            dinosaurMax.SetPos(transform.position,posList);
            Destroy(this.gameObject);
        }
    }
}
