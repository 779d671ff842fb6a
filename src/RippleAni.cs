/*
 * Moves its object back and forth between two points at a fixed speed, in world or local space.
 * Play sets the endpoints, speed and space, and isR marks the return leg.
 */
using UnityEngine;

public class RippleAni : MonoBehaviour
{
    private Vector3 startPos;
    private Vector3 endPos;
    private float speed=1;
    Space space;
    bool isR = false;
    
    /// <summary>
    /// Does not move the object or reset isR, so the next Update continues from the current
    /// position toward whichever point the current leg targets.
    /// </summary>
    public void Play(Vector3 v1,Vector3 v2,float speed,Space space = Space.World)
    {
        startPos = v1;
        endPos = v2;
        this.space = space;
        this.speed = speed;
    }

    void Update()
    {
        Vector3 s;
        Vector3 e;
        s = startPos;
        e = endPos;
        // speed is in units per second. MoveTowards lands exactly on the point, so the equality
        // checks flip the direction; for example, speed 2 over 1 unit gives half-second legs.
        float move = Time.deltaTime * speed;
        if (isR)
        {
            if (space == Space.Self)
            {
                this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, s, move);
                if (this.transform.localPosition == s)
                {
                    isR = false;
                }
            }
            else
            {
                this.transform.position = Vector3.MoveTowards(this.transform.position, s, move);
                if (this.transform.position == s)
                {
                    isR = false;
                }
            }
            return;
        }
        if (space == Space.Self)
        {
            this.transform.localPosition = Vector3.MoveTowards(this.transform.localPosition, e, move);
            if (this.transform.localPosition == e)
            {
                isR = true;
            }
        }
        else
        {
             this.transform.position = Vector3.MoveTowards(this.transform.position, e, move);
             if (this.transform.position == e)
             {
                 isR = true;
             }
        }
    }
}
