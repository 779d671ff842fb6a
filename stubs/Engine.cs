// Stand-in for Unity's player loop: frames at a fixed step calling the MonoBehaviour life cycle
// (Awake, Start, Update, LateUpdate, OnDestroy, coroutines), end-of-frame Destroy, and Time, Debug,
// Input and Screen. The host drives it with Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 30f;
        public static int exceptions;
        internal static int building;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Component> ticking = new List<Component>();
        internal static List<Collider> colliders = new List<Collider>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Action> tweens = new List<Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Objects made inside Build() are not started until Adopt() takes them into the scene.
        public static T Build<T>(Func<T> make)
        {
            building++;
            try { return make(); } finally { building--; }
        }

        public static IEnumerable<GameObject> Objects => objects.Where(g => !g.destroyed);

        public static void Adopt(GameObject root)
        {
            RegisterTree(root.transform);
            if (root.activeInHierarchy) AwakeTree(root);
        }

        static void RegisterTree(Transform t)
        {
            var g = t.gameObject;
            if (!g.registered)
            {
                g.registered = true;
                objects.Add(g);
                foreach (var c in g.components) Register(c);
            }
            foreach (var ch in t.children.ToList()) RegisterTree(ch);
        }

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (c is Collider col) colliders.Add(col);
            if (c is ITick) ticking.Add(c);
        }

        internal static void AwakeTree(GameObject g)
        {
            if (!g.activeInHierarchy || g.destroyed) return;
            foreach (var c in g.components.ToList()) if (c is MonoBehaviour mb) AwakeOne(mb);
            foreach (var ch in g.transform.children.ToList()) AwakeTree(ch.gameObject);
        }

        internal static void AwakeOne(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            Call(mb, "OnEnable");
        }

        internal static void StopCoroutinesIn(GameObject g)
        {
            foreach (var mb in g.GetComponentsInChildren<MonoBehaviour>(true)) mb.StopAllCoroutines();
        }

        // Public fields that Unity's serializer would fill start non-null: lists, arrays, events.
        internal static void InitFields(Component c)
        {
            foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (f.GetValue(c) != null || f.IsInitOnly) continue;
                var t = f.FieldType;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                else if (t.Namespace == "UnityEngine.Events" && !typeof(Delegate).IsAssignableFrom(t)) f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        // Finds a method by name on the most derived class first; private ones of base classes count.
        internal static MethodInfo Find(Type type, string name, int args = 0)
        {
            if (methods.TryGetValue((type, name + args), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            return methods[(type, name + args)] = m;
        }

        internal static bool Call(object target, string name, params object[] args)
        {
            var m = Find(target.GetType(), name, args.Length);
            if (m == null) return false;
            Guard(() =>
            {
                var r = m.Invoke(target, args);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            });
            return true;
        }

        // Like Unity, an exception in a script is logged and the frame goes on.
        public static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                exceptions++;
                Debug.Log("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
            }
        }

        // Sends an event to every MonoBehaviour on the object that has the method, like SendMessage.
        public static void SendMessage(GameObject g, string method, params object[] args)
        {
            foreach (var c in g.components.ToList()) if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, method, args);
        }

        static bool Live(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

        public static void Frame()
        {
            // Every frame advances deltaTime, time and realtimeSinceStartup by exactly FrameStep
            // (1/30 s), where Unity measures real elapsed time between frames.
            Time.deltaTime = FrameStep;
            Time.time += FrameStep;
            Time.realtimeSinceStartup += FrameStep;
            Time.frameCount++;
            // Physics steps exactly once per frame, before Start and Update, and no FixedUpdate is
            // called on scripts; Unity runs FixedUpdate and the physics step at their own fixed
            // rate, zero or more times a frame.
            Physics.Simulate();
            foreach (var mb in behaviours.ToList())
                if (Live(mb) && !mb.started) { mb.started = true; Call(mb, "Start"); }
            foreach (var mb in behaviours.ToList()) if (Live(mb) && mb.started) Call(mb, "Update");
            foreach (var c in ticking.ToList()) if (!c.destroyed && c.gameObject.activeInHierarchy) Guard(() => ((ITick)c).Tick());
            foreach (var mb in behaviours.ToList())
                foreach (var co in mb.coroutines.ToList())
                    if (!co.done && Live(mb) && (co.waitFor == null || co.waitFor.done) && Time.time >= co.resumeAt - 1e-4f) Step(co);
            foreach (var mb in behaviours.ToList()) if (Live(mb) && mb.started) Call(mb, "LateUpdate");
            foreach (var t in tweens.ToList()) Guard(t);
            EndOfFrame();
            Input.EndFrame();
        }

        internal static void Step(Coroutine co)
        {
            co.waitFor = null;
            Guard(() =>
            {
                while (co.stack.Count > 0)
                {
                    var it = co.stack.Peek();
                    if (!it.MoveNext()) { co.stack.Pop(); continue; }
                    var y = it.Current;
                    if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                    co.resumeAt = Time.time + (y is WaitForSeconds w ? w.seconds : 0.0001f);
                    if (y is Coroutine c) co.waitFor = c;
                    return;
                }
                co.done = true;
            });
            if (co.stack.Count == 0 || co.done) { co.done = true; co.owner.coroutines.Remove(co); }
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in list)
                {
                    if (o.destroyed) continue;
                    if (o is GameObject g) DestroyTree(g);
                    else if (o is Component c) DestroyComponent(c);
                }
            }
            SceneManagement.SceneManager.EndOfFrame();
        }

        static void DestroyTree(GameObject g)
        {
            foreach (var ch in g.transform.children.ToList()) DestroyTree(ch.gameObject);
            foreach (var c in g.components.ToList()) DestroyComponent(c);
            g.transform._parent?.children.Remove(g.transform);
            g.transform._parent = null;
            g.destroyed = true;
            objects.Remove(g);
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
            if (c is Transform) return;
            c.gameObject.components.Remove(c);
            if (c is Collider col) colliders.Remove(col);
            ticking.Remove(c);
        }

        // Clears the scene at once (a scene load, or a new test).
        public static void Clear()
        {
            foreach (var g in objects.Where(o => o.transform.parent == null).ToList()) DestroyTree(g);
            destroyQueue.Clear();
            tweens.Clear();
        }

        public static void Reset()
        {
            Clear();
            objects.Clear(); behaviours.Clear(); ticking.Clear(); colliders.Clear();
            Time.time = Time.realtimeSinceStartup = 0; Time.frameCount = 0; exceptions = 0;
            Physics.Reset();
            SceneManagement.SceneManager.Reset();
            Input.EndFrame();
        }
    }

    internal interface ITick { void Tick(); }

    public static class Time
    {
        public static float deltaTime = Engine.FrameStep;
        public static float time;
        public static float realtimeSinceStartup;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Screen
    {
        /// <summary>
        /// The screen size is fixed at 720 by 1280 unless the host assigns these fields; Unity
        /// reports the real window or display size.
        /// </summary>
        public static int width = 720;
        public static int height = 1280;
    }

    public struct Touch { }

    // The host sets these for one frame from the player's commands.
    public static class Input
    {
        public static int touchCount;
        public static bool[] mouseDown = new bool[3];
        public static bool GetMouseButtonDown(int button) => mouseDown[button];
        internal static void EndFrame() { mouseDown = new bool[3]; }
    }
}
