// Stand-in for Unity's physics, kept plain: BoxCollider boxes in world space (axis-aligned around
// their rotation), Raycast against them, trigger and collision messages when boxes start or stop
// overlapping, and gravity for a non-kinematic Rigidbody. No forces, no contact resolution.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        internal virtual (Vector3 min, Vector3 max) Bounds => (transform.position, transform.position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override (Vector3 min, Vector3 max) Bounds
        {
            get
            {
                Vector3 c = transform.TransformPoint(center);
                Vector3 e = Vector3.Scale(size, transform.lossyScale) / 2f;
                Quaternion r = transform.rotation;
                Vector3 ax = r * new Vector3(e.x, 0, 0), ay = r * new Vector3(0, e.y, 0), az = r * new Vector3(0, 0, e.z);
                var h = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                return (c - h, c + h);
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;
    }

    public class Collision
    {
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Collision(Collider other) { collider = other; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Live() => Engine.Find(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();

        static float Axis(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // The nearest non-trigger box along the ray; a box the ray starts inside is not hit.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in Live().Where(c => !c.isTrigger))
            {
                var (min, max) = c.Bounds;
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = Axis(origin, i), lo = Axis(min, i), hi = Axis(max, i), di = Axis(d, i);
                    inside &= o > lo && o < hi;
                    if (Math.Abs(di) < 1e-8f) { if (o < lo || o > hi) far = -1; continue; }
                    float t1 = (lo - o) / di, t2 = (hi - o) / di;
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (inside || near > far || near >= best) continue;
                best = near;
                hitInfo = new RaycastHit { collider = c, distance = near, point = origin + d * near };
            }
            return best != float.MaxValue;
        }

        static bool Overlap(Collider a, Collider b)
        {
            var (amin, amax) = a.Bounds;
            var (bmin, bmax) = b.Bounds;
            for (int i = 0; i < 3; i++)
                if (Axis(amin, i) >= Axis(bmax, i) || Axis(bmin, i) >= Axis(amax, i)) return false;
            return true;
        }

        static void Send(Collider to, string message, object arg)
        {
            foreach (MonoBehaviour b in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                if (!b.destroyed && b.awoken) Engine.Call(b, message, arg);
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody r in Engine.Find(typeof(Rigidbody)).Cast<Rigidbody>())
                if (!r.isKinematic && r.useGravity)
                {
                    r.velocity += gravity * dt;
                    r.transform.position += r.velocity * dt;
                }

            List<Collider> live = Live();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null) continue;
                    if (a.gameObject != b.gameObject && Overlap(a, b)) now.Add((a, b));
                }
            foreach (var (a, b) in now.Where(p => !contacts.Contains(p)).ToList())
            {
                if (a.isTrigger || b.isTrigger) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
                else { Send(a, "OnCollisionEnter", new Collision(b)); Send(b, "OnCollisionEnter", new Collision(a)); }
            }
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p)).ToList())
                if (!a.destroyed && !b.destroyed && !a.isTrigger && !b.isTrigger)
                {
                    Send(a, "OnCollisionExit", new Collision(b));
                    Send(b, "OnCollisionExit", new Collision(a));
                }
            contacts.Clear();
            contacts.UnionWith(now);
        }
    }
}
