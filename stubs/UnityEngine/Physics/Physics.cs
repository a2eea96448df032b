// Stand-in for Unity's Physics (engine not available here): ray, line, sphere casts and overlaps against the scene's colliders; trigger messages each fixed step.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        /// <summary>
        /// Internal here, while Unity's RaycastHit exposes distance publicly.
        /// </summary>
        internal float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        static List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();

        public static Vector3 gravity { get; set; }

#pragma warning disable CA2255 // physics steps, animators and agents must run even before game code touches them
        [ModuleInitializer]
        internal static void Hook()
        {
            gravity = new Vector3(0f, -9.81f, 0f);
            Engine.AfterFixedUpdate += Step;
            // Animators advance here before Update, while in Unity an Animator in its normal
            // update mode evaluates after Update and before LateUpdate.
            Engine.BeforeUpdate += () => Array.ForEach(Object.FindObjectsOfType<Animator>(), a => { if (a.enabled) a.Tick(); });
            Engine.BeforeUpdate += () => Array.ForEach(Object.FindObjectsOfType<NavMeshAgent>(), a => a.Walk());
            Engine.OnReset += () => { touching.Clear(); gravity = new Vector3(0f, -9.81f, 0f); };
        }
#pragma warning restore CA2255

        internal static List<Collider> Colliders()
        {
            List<Collider> all = new List<Collider>();
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
                if (c.Live) all.Add(c);
            return all;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(origin, direction, 0f, maxDistance, DefaultRaycastLayers, null, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(ray.origin, ray.direction, 0f, maxDistance, DefaultRaycastLayers, null, out hitInfo);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
        {
            return Cast(start, end - start, 0f, (end - start).magnitude, layerMask, null, out hitInfo);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(origin, direction, radius, maxDistance, DefaultRaycastLayers, null, out hitInfo);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().FindAll(c => c.WorldShape().Distance(position) <= radius).ToArray();
        }

        // Nearest hit of a sphere of radius grow (0: a ray) moved from origin along direction; colliders
        // that already hold the start, and those skip() names, are not hit.
        internal static bool Cast(Vector3 origin, Vector3 direction, float grow, float maxDistance, int layerMask,
            Func<Collider, bool> skip, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            if (d == Vector3.zero) return false;
            float best = maxDistance;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (skip != null && skip(c))) continue;
                Shape s = c.WorldShape();
                float t;
                Vector3 n;
                if (!s.Ray(origin, d, grow, out t, out n) || t > best) continue;
                best = t;
                Vector3 at = origin + d * t, q = s.Closest(at);
                Vector3 point = grow > 0f ? q + (at - q).normalized * s.r : at;
                hitInfo = new RaycastHit { point = point, normal = n, distance = t, collider = c };
            }
            return hitInfo.collider != null;
        }

        // A body (Rigidbody, or CharacterController standing in for one) the collider moves with.
        static Component Body(Collider c)
        {
            Rigidbody rb = c.attachedRigidbody;
            if (rb) return rb;
            for (Transform t = c.transform; t != null; t = t.parent)
            {
                CharacterController cc = t.GetComponent<CharacterController>();
                if (cc) return cc;
            }
            return null;
        }

        /// <summary>
        /// A step sends only trigger enter and exit messages. Unlike Unity, no OnTriggerStay and no
        /// OnCollision messages are sent.
        /// </summary>
        static void Step()
        {
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>()) rb.Integrate();
            Triggers();
        }

        // Pairs where one is a trigger and one moves with a body; Unity sends no exit when a collider goes away.
        static void Triggers()
        {
            List<Collider> all = Colliders();
            List<Shape> shapes = all.ConvertAll(c => c.WorldShape());
            List<Component> bodies = all.ConvertAll(Body);
            List<KeyValuePair<Collider, Collider>> now = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < all.Count; i++)
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Layers are not consulted here, whereas Unity drops pairs whose layers the
                    // collision matrix keeps apart.
                    if (!(a.isTrigger || b.isTrigger) || (bodies[i] == null && bodies[j] == null)) continue;
                    if (bodies[i] != null && bodies[i] == bodies[j]) continue;
                    if (!shapes[i].Overlaps(shapes[j])) continue;
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(a, b);
                    now.Add(pair);
                    if (!Had(touching, a, b))
                    {
                        SendAll(a, "OnTriggerEnter", b);
                        SendAll(b, "OnTriggerEnter", a);
                    }
                }
            foreach (KeyValuePair<Collider, Collider> old in touching)
            {
                if (Had(now, old.Key, old.Value) || !old.Key.Live || !old.Value.Live) continue;
                SendAll(old.Key, "OnTriggerExit", old.Value);
                SendAll(old.Value, "OnTriggerExit", old.Key);
            }
            touching = now;
        }

        static bool Had(List<KeyValuePair<Collider, Collider>> pairs, Collider a, Collider b)
        {
            foreach (KeyValuePair<Collider, Collider> p in pairs)
                if ((p.Key == a && p.Value == b) || (p.Key == b && p.Value == a)) return true;
            return false;
        }

        internal static bool SendAll(Component to, string message, params object[] args)
        {
            bool any = false;
            if (!to) return false;
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour && c) any |= Engine.Send(c, message, args);
            return any;
        }
    }
}
