// Stand-in for Unity's physics as the game uses it: colliders on a flat island matched by
// horizontal distance (each a circle of its radius), Physics.OverlapSphere by layer mask, trigger
// enter/exit on both sides, CharacterController moves and a Rigidbody that only keeps its velocity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 center;
        internal virtual float Radius => 0.5f;
        internal Vector3 Center => transform.position + center;
        internal bool Live => !destroyed && enabled && gameObject.activeInHierarchy;
    }
    public class SphereCollider : Collider { public float radius = 0.5f; internal override float Radius => radius; }
    public class CapsuleCollider : Collider { public float radius = 0.5f; public float height = 2; internal override float Radius => radius; }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; internal override float Radius => Mathf.Max(size.x, size.z) / 2; }

    public enum CollisionFlags { None = 0, Below = 4 }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        internal override float Radius => radius;
        /// <summary>
        /// Only the ground at height 0 stops the motion, whereas Unity's controller also slides
        /// against other colliders and steps over obstacles.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            var p = transform.position + motion;
            transform.position = new Vector3(p.x, Mathf.Max(0, p.y), p.z);
            return transform.position.y <= 0 ? CollisionFlags.Below : CollisionFlags.None;
        }
        // Moves at speed on the ground; the island is flat at height 0.
        public bool SimpleMove(Vector3 speed)
        {
            // Always returns true, whereas Unity's SimpleMove returns whether the controller is
            // grounded.
            Move(new Vector3(speed.x, 0, speed.z) * Time.deltaTime);
            var p = transform.position;
            transform.position = new Vector3(p.x, Mathf.Max(0, p.y - 9.8f * Time.deltaTime), p.z);
            return true;
        }
    }

    public class Rigidbody : Component, ITick
    {
        public bool isKinematic;
        public float drag;
        public Vector3 velocity;
        public void Tick()
        {
            if (isKinematic || velocity == Vector3.zero) return;
            transform.position += velocity * Time.deltaTime;
            velocity *= Mathf.Clamp01(1 - drag * Time.deltaTime);
        }
    }

    public static class LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Role", "Obstacle", "Dinosaur" };
        public static int NameToLayer(string n) => System.Array.IndexOf(names, n);
        public static int GetMask(params string[] layers) => layers.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (m, i) => m | 1 << i);
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static float Gap(Collider c, Vector3 p)
        {
            var d = c.Center - p;
            return new Vector2(d.x, d.z).magnitude - c.Radius;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
            => Engine.colliders.Where(c => c.Live && (layerMask & 1 << c.gameObject.layer) != 0 && Gap(c, position) <= radius).ToArray();

        // Objects that move (a CharacterController, Rigidbody or NavMeshAgent) meet triggers.
        static bool Mover(Collider c) => c is CharacterController || c.GetComponent<Rigidbody>() != null || c.GetComponent<AI.NavMeshAgent>() != null;

        internal static void Simulate()
        {
            var live = Engine.colliders.Where(c => c.Live).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var a in live.Where(Mover))
                foreach (var b in live)
                {
                    if (a == b || a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)) continue;
                    if (Gap(b, a.Center) > a.Radius) continue;
                    var key = a.GetHashCode() < b.GetHashCode() ? (a, b) : (b, a);
                    now.Add(key);
                }
            foreach (var p in now.Where(p => !touching.Contains(p)).ToList()) Tell(p, "OnTriggerEnter");
            foreach (var p in touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList()) Tell(p, "OnTriggerExit");
            touching = now;
        }

        static void Tell((Collider, Collider) p, string msg)
        {
            if (p.Item1.Live && p.Item2.Live) Engine.SendMessage(p.Item1.gameObject, msg, p.Item2);
            if (p.Item1.Live && p.Item2.Live) Engine.SendMessage(p.Item2.gameObject, msg, p.Item1);
        }

        internal static void Reset() { touching.Clear(); }
    }
}
