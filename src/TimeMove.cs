/*
 * Moves the object through the given points, one leg per point, each leg taking its matching time
 * in seconds.
 */
using UnityEngine;
public class TimeMove : MonoBehaviour
{

    private Vector3[] vector3s;
    private int curIndex;
    private float[] times;
    private Vector3 curPoint;
    public void StartMove(Vector3[] vector3s, float[] times)
    {
        this.curIndex = 0;
        this.times = times;
        this.vector3s = vector3s;
        curPoint = transform.position;
    }

    void Update()
    {
        if (vector3s != null && curIndex < vector3s.Length)
        {
            
            float distance = Vector3.Distance(curPoint,vector3s[curIndex]);
            // Speed is based on the leg's start point, so 10 units over 2 seconds moves 5 units
            // per second; times needs an entry for each point.
            var speed = distance / times[curIndex];
            Vector3 addV = Vector3.Normalize(vector3s[curIndex] - this.transform.position) * (speed * Time.deltaTime);
            this.transform.Translate(addV,Space.World);
            // Snaps onto the target once a step would reach it, then starts the next leg from
            // there.
            if (Vector3.Distance(this.transform.position,vector3s[curIndex]) <= addV.magnitude)
            {
                this.transform.position = vector3s[curIndex];
                curPoint = transform.position;
                curIndex++;
            }
        }
    }
}
