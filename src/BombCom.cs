/*
 * Pulls an object into a target. setTarget adds or wakes physics, PlaySuction turns the collider
 * into a trigger and then freezes physics, and Update flies the object in while shrinking it until
 * it deactivates. resetItem restores the pose saved in Awake so the object can be reused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombCom : MonoBehaviour
{
    private Transform target;

    public Rigidbody rigidbody;
    public BoxCollider box;
    private bool isPlay = false;
    /// <summary>
    /// Current uniform scale, which loses one unit per second while moving, so the flight lasts at
    /// most about one second.
    /// </summary>
    private float value = 1f;
    private int speed = 15;

    public Vector3 startPos;
    public Quaternion startRotation;
    
    
    private void Awake()
    {
        startRotation = transform.rotation;
        startPos = transform.position;
    }

    public bool getIsPlay()
    {
        return isPlay;
    }
    
    
    public void setTarget(Transform target)
    {
        isPlay = true;
        this.target = target;
        lastPos = target.position;
        // The first use builds a BoxCollider matching the mesh bounds and a Rigidbody with drag 5;
        // later uses only switch physics back on.
        if (rigidbody == null)
        {
            box = gameObject.AddComponent<BoxCollider>();
            box.size = transform.GetComponent<MeshFilter>().mesh.bounds.size; //得到一模一样的box;

            rigidbody = gameObject.AddComponent<Rigidbody>();
            rigidbody.drag = 5;
        }
        else
        {
            rigidbody.isKinematic = false;
        }
        
        rigidbody.velocity = Vector3.zero;
        // Unity cannot start a coroutine on an inactive object, so an inactive bomb is marked as
        // playing but never moves.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(PlaySuction());

        }
    }

    /// <summary>
    /// Runs in two phases: after 0.1 s the collider becomes a trigger, then one second later
    /// physics stops and Update takes over the motion.
    /// </summary>
    IEnumerator PlaySuction()
    {
        yield return new WaitForSeconds(0.1f);
        box.isTrigger = true;
        yield return new WaitForSeconds(1f);
        rigidbody.isKinematic = true;
        isMove = true;
      

    }

    

    private bool isMove;

    private Vector3 lastPos;
    
    private void Update()
    {
        if (isMove)
        {
            // A destroyed target tests false, so the object then heads for the target's last
            // recorded position.
            if (target)
            {
                transform.position =
                    Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
                value -= Time.deltaTime;
                transform.localScale = Vector3.one * value;
                // Stops when the scale reaches zero or the target is within one frame's step, e.g.
                // 15 × 0.02 s = 0.3 units.
                if (transform.localScale.x <= 0 ||
                    Vector3.Distance(transform.position, target.position) <= speed * Time.deltaTime)
                {
                    isMove = false;
                    gameObject.SetActive(false);
                }
                lastPos = target.position;
            }
           else
            {
                transform.position =
                    Vector3.MoveTowards(transform.position, lastPos, speed * Time.deltaTime);
                value -= Time.deltaTime;
                transform.localScale = Vector3.one * value;
                if (transform.localScale.x <= 0 ||
                    Vector3.Distance(transform.position, lastPos) <= speed * Time.deltaTime)
                {
                    isMove = false;
                    gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Reactivates the object at the saved pose with full scale, kinematic and non-trigger, ready
    /// for another setTarget.
    /// </summary>
    public void resetItem()
    {
        transform.position = startPos;
        transform.rotation = startRotation;
        value = 1f;
        transform.localScale = Vector3.one;
        isPlay = false;
        if (rigidbody != null)
        {
            rigidbody.isKinematic = true;
            box.isTrigger = false;
        }
        gameObject.SetActive(true);
    }
}
