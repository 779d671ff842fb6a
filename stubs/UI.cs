// Stand-in for UnityEngine.UI, EventSystems and Events as the game uses them: Text, Image, Slider,
// GridLayoutGroup, RectTransformUtility, the pointer handler interfaces and UnityEvent with the calls
// a prefab names.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 world) => cam == null ? (Vector2)world : (Vector2)cam.WorldToScreenPoint(world);

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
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
    public class Slider : Behaviour { public float value; }
    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public RectOffset padding = new RectOffset();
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
