// Stand-in for UnityEngine.UI, EventSystems and Events as the game uses them: Text, Image, Slider,
// GridLayoutGroup (lays its children out), RectTransformUtility, the pointer handler interfaces and
// UnityEvent with the calls a prefab names.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 world) => cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores the camera, pivot, rotation and scale and always returns true; Unity maps
            // the point through the camera onto the rect's plane and returns false when it misses.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
    }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }
    /// <summary>
    /// value is a plain field: unlike Unity's Slider it is not clamped to its range and raises no
    /// onValueChanged.
    /// </summary>
    public class Slider : Behaviour { public float value; }
    // Lays its active children out in cells, row by row from the upper left, as Unity's layout does.
    public class GridLayoutGroup : Behaviour, ITick
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public RectOffset padding = new RectOffset();

        void ITick.Tick()
        {
            var size = ((RectTransform)transform).sizeDelta;
            int columns = Mathf.Max(1, (int)((size.x - padding.left - padding.right + spacing.x) / (cellSize.x + spacing.x))), i = 0;
            for (int k = 0; k < transform.childCount; k++)
            {
                if (!(transform.GetChild(k) is RectTransform c) || !c.gameObject.activeSelf) continue;
                c.anchoredPosition = new Vector2(-size.x / 2 + padding.left + i % columns * (cellSize.x + spacing.x) + cellSize.x / 2,
                    size.y / 2 - padding.top - i / columns * (cellSize.y + spacing.y) - cellSize.y / 2);
                i++;
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { public Vector2 position; }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [System.Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public object arg;
    }

    [System.Serializable]
    public class UnityEventBase
    {
        public List<PersistentCall> calls = new List<PersistentCall>();
    }

    [System.Serializable]
    public class UnityEvent : UnityEventBase
    {
        List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => listeners.Add(a);
        public void Invoke()
        {
            foreach (var c in calls.ToArray())
                if (c.target != null) Engine.Call(c.target, c.method, c.arg == null ? new object[0] : new[] { c.arg });
            foreach (var l in listeners.ToArray()) l();
        }
    }
}
