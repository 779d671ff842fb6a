// Stand-ins for the Unity modules the game uses beside the core: AI (NavMeshAgent walking straight to
// its destination on the flat island), SceneManagement (scenes built by the host), Analytics,
// Rendering's BlendMode and the Android bridge (AndroidJavaClass / AndroidJavaObject: prints each
// call and answers as a device with no ad cached, or with a rewarded video cached when the
// environment variable ANDROID_AD_CACHED is 1; the device's answer to an ad is then the host's
// `send EventGlobal CallEvent 15,TYPE,1` or `...,0`).
using System;
using System.Linq;

namespace UnityEngine.AI
{
    public struct NavMeshHit { public Vector3 position; }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        // The island is a flat disc of this radius around the origin.
        public static float islandRadius = 150;
        public static bool SamplePosition(Vector3 source, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            var p = new Vector2(source.x, source.z);
            if (p.magnitude > islandRadius + maxDistance) { hit = default; return false; }
            if (p.magnitude > islandRadius) p = p.normalized * islandRadius;
            hit = new NavMeshHit { position = new Vector3(p.x, 0, p.y) };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour, ITick
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public Vector3 destination;
        bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            NavMesh.SamplePosition(target, out var hit, 1000, NavMesh.AllAreas);
            destination = hit.position;
            hasPath = true;
            return true;
        }

        public float remainingDistance
        {
            get
            {
                if (!hasPath) return 0;
                var d = destination - transform.position;
                return new Vector2(d.x, d.z).magnitude;
            }
        }

        public void Tick()
        {
            if (!enabled || isStopped || !hasPath || remainingDistance <= Mathf.Max(stoppingDistance, 0.01f)) return;
            var p = transform.position;
            var to = new Vector3(destination.x, p.y, destination.z);
            transform.position = Vector3.MoveTowards(p, to, speed * Time.deltaTime);
            if (to != p) transform.rotation = Quaternion.LookRotation(to - p);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The host builds a scene's objects when it is loaded.
        public static Action<string> builder;
        public static string activeScene;
        static string pending;
        static AsyncOperation op;

        public static void LoadScene(string name) { pending = name; }

        public static AsyncOperation LoadSceneAsync(string name)
        {
            op = new AsyncOperation { scene = name };
            return op;
        }

        internal static void EndOfFrame()
        {
            if (op != null)
            {
                op.progress = Mathf.Min(0.9f, op.progress + 0.3f);
                if (op.allowSceneActivation && op.progress >= 0.9f && pending == null) { pending = op.scene; op.progress = 1; op.isDone = true; op = null; }
            }
            if (pending == null) return;
            string name = pending;
            pending = null;
            Engine.Clear();
            activeScene = name;
            Debug.Log("[scene] " + name);
            builder?.Invoke(name);
        }

        internal static void Reset() { pending = null; op = null; activeScene = null; }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public float progress;
        public bool allowSceneActivation = true;
        public bool isDone;
    }

    public class AndroidJavaObject
    {
        public static bool videoCached = Environment.GetEnvironmentVariable("ANDROID_AD_CACHED") == "1";
        protected string className;
        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[android] " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return methodName == "getIsCachedVideo" && videoCached ? (T)(object)true : default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject(fieldName == "currentActivity" ? "activity" : fieldName);
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static bool enabled, deviceStatsEnabled, initializeOnStartup, limitUserTracking;
    }
    public static class PerformanceReporting { public static bool enabled; }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10 }
}
