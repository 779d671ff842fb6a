/*
 * Turns pointer position into joystick input. A press or drag reads the offset from the background
 * centre, scales it so the edge of the background is 1, clips it to length 1, and moves the handle
 * with it. Release sets both back to zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 摇杆：按下或拖动时按手指相对背景中心的偏移写入 inputVector（长度不超过 1），松开归零。
/// UI 为 Screen Space Overlay，background.position 即背景中心的屏幕坐标。
/// </summary>
public class JoystickComponentCtrl : JoystickCtrl
{
    public override void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public override void OnDrag(PointerEventData eventData)
    {
        Vector2 half = background.sizeDelta / 2f;
        Vector2 offset = eventData.position - new Vector2(background.position.x, background.position.y);
        // For example, with a 200×200 background and the pointer 150 px right of its centre, x =
        // 150/100 = 1.5. Clipped to length 1 this becomes (1, 0), and the handle goes to
        // 100·handleLimit.
        inputVector = new Vector2(offset.x / half.x, offset.y / half.y);
        if (inputVector.magnitude > 1f)
        {
            inputVector = inputVector.normalized;
        }
        handle.anchoredPosition = new Vector2(inputVector.x * half.x, inputVector.y * half.y) * handleLimit;
    }

    public override void OnPointerUp(PointerEventData eventData)
    {
        inputVector = Vector2.zero;
        handle.anchoredPosition = Vector2.zero;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
