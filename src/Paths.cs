/*
 * Records each child's world position, in child order, once in Start; before then the list is
 * empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class Paths : MonoBehaviour
{
    public List<Vector3> vectors = new List<Vector3>();

    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            vectors.Add(t.position);
        }
    }
}
