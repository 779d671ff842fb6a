/*
 * Grants the local player one key on touch and removes the key; other roles leave it in place.
 */
using UnityEngine;

public class Key : MonoBehaviour
{

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Role" && other.gameObject.GetComponent<Role>().GetUserModel().userId == MyConfig.selfUser.userId)
        {
            MyConfig.AddKeyNum(1);
            Destroy(gameObject);
        }
    }
    
}
