/*
 * Turns a target model around the world Y axis as the pointer drags across this UI element.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIModelRotation : MonoBehaviour, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
    public Transform target;
    public Vector2 curPos = Vector2.zero;

    public void SetTarget(Transform t)
    {
        target = t;
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 p = eventData.position;
        // Example: dragging 10 pixels to the right gives a d.x of -10 and a turn of -10 degrees.
        // curPos is set on press, so the first step is measured from there.
        Vector2 d = curPos - p;
        curPos = p;

        target.Rotate(new Vector3(0, d.x, 0),Space.World);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        curPos = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        curPos = Vector2.zero;
    }
}
