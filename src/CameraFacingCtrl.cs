/*
 * Each frame, after movement, turns this object to match the main camera's facing and up
 * direction.
 */
using UnityEngine;

public class CameraFacingCtrl : MonoBehaviour
{
    void Start()
    {

    }

    void LateUpdate()
    {
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,Camera.main.transform.rotation*Vector3.up);
    }
}
