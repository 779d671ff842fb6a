/*
 * Destroys every child of this object on request.
 */
using UnityEngine;

public class DestroyAll : MonoBehaviour
{
    public void DestroyAllChild()
    {
        // Destroy is deferred to the end of the frame, so childCount does not change while the
        // loop runs.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

}
