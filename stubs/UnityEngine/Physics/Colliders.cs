// Stand-in for Unity's colliders (engine not available here): sphere, box and capsule shapes in world space.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        internal bool on = true;
        public bool enabled { get { return on; } set { on = value; } }
        public bool isTrigger;

        internal virtual Shape WorldShape() { return Shape.Segment(transform.position, transform.position, 0f); }

        internal bool Live { get { return this && on && gameObject.activeInHierarchy; } }

        // The Rigidbody this collider moves with: on its own object or the nearest parent.
        internal Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb) return rb;
                }
                return null;
            }
        }

        internal bool Under(Transform root)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t == root) return true;
            return false;
        }

        internal float Scale(int axis)
        {
            Vector3 e = Vector3.zero;
            e[axis] = 1f;
            return (transform.TransformPoint(e) - transform.TransformPoint(Vector3.zero)).magnitude;
        }

        internal float MaxScale { get { return Math.Max(Scale(0), Math.Max(Scale(1), Scale(2))); } }

        internal Shape Capsule(Vector3 center, float radius, float height, int direction)
        {
            Vector3 axis = Vector3.zero;
            axis[direction] = 1f;
            float r = radius * Math.Max(Scale((direction + 1) % 3), Scale((direction + 2) % 3));
            float half = Math.Max(height * Scale(direction) / 2f - r, 0f);
            Vector3 c = transform.TransformPoint(center), u = transform.TransformDirection(axis);
            return Shape.Segment(c - u * half, c + u * half, r);
        }
    }

    public class SphereCollider : Collider
    {
        internal Vector3 center;
        public float radius = 0.5f;

        internal override Shape WorldShape()
        {
            Vector3 c = transform.TransformPoint(center);
            return Shape.Segment(c, c, radius * MaxScale);
        }
    }

    internal class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Shape WorldShape()
        {
            Shape s = new Shape { box = true, c = transform.TransformPoint(center) };
            s.ux = transform.TransformDirection(Vector3.right);
            s.uy = transform.TransformDirection(Vector3.up);
            s.uz = transform.TransformDirection(Vector3.forward);
            s.h = new Vector3(size.x * Scale(0), size.y * Scale(1), size.z * Scale(2)) / 2f;
            return s;
        }
    }

    internal class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Shape WorldShape() { return Capsule(center, radius, height, direction); }
    }

    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public class ControllerColliderHit
    {
        /// <summary>
        /// These are internal here, so OnControllerColliderHit receivers cannot read them as they
        /// can Unity's public properties.
        /// </summary>
        internal CharacterController controller;
        internal Collider collider;
        internal Vector3 point, normal, moveDirection;
    }

    // A convex shape: a segment (a point for a sphere) grown by radius r, or an oriented box.
    internal struct Shape
    {
        public bool box;
        public Vector3 a, b;
        public float r;
        public Vector3 c, ux, uy, uz, h;

        public static Shape Segment(Vector3 a, Vector3 b, float r) { return new Shape { a = a, b = b, r = r, c = (a + b) / 2f }; }

        public Vector3 Axis(int i) { return i == 0 ? ux : i == 1 ? uy : uz; }

        // Nearest point of the core (segment or solid box) to p.
        public Vector3 Closest(Vector3 p)
        {
            if (box)
            {
                Vector3 q = c;
                for (int i = 0; i < 3; i++)
                    q += Axis(i) * Mathf.Clamp(Vector3.Dot(p - c, Axis(i)), -h[i], h[i]);
                return q;
            }
            Vector3 ab = b - a;
            float len2 = ab.sqrMagnitude;
            return len2 < 1e-12f ? a : a + ab * Mathf.Clamp(Vector3.Dot(p - a, ab) / len2, 0f, 1f);
        }

        public float Distance(Vector3 p) { return (p - Closest(p)).magnitude - r; }

        // The move that takes a sphere (p, radius) out of this shape, and zero when they do not overlap.
        public Vector3 Push(Vector3 p, float radius)
        {
            Vector3 q = Closest(p), d = p - q;
            float dist = d.magnitude;
            if (dist > 1e-6f)
                return dist >= r + radius ? Vector3.zero : d / dist * (r + radius - dist);
            if (!box) return Vector3.up * (r + radius);
            int best = 0;
            float least = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float depth = h[i] - Math.Abs(Vector3.Dot(p - c, Axis(i)));
                if (depth < least) { least = depth; best = i; }
            }
            float side = Vector3.Dot(p - c, Axis(best)) < 0f ? -1f : 1f;
            return Axis(best) * side * (least + radius);
        }

        // The point of segment a..b (another shape's core) nearest to this shape; distance is convex along it.
        public Vector3 NearestOn(Vector3 sa, Vector3 sb)
        {
            float lo = 0f, hi = 1f;
            if ((sb - sa).sqrMagnitude < 1e-12f) return sa;
            for (int i = 0; i < 40; i++)
            {
                float m1 = lo + (hi - lo) / 3f, m2 = hi - (hi - lo) / 3f;
                if (Distance(Vector3.LerpUnclamped(sa, sb, m1)) <= Distance(Vector3.LerpUnclamped(sa, sb, m2))) hi = m2;
                else lo = m1;
            }
            return Vector3.LerpUnclamped(sa, sb, (lo + hi) / 2f);
        }

        public float Reach { get { return box ? h.magnitude : (b - a).magnitude / 2f + r; } }

        public bool Overlaps(Shape o)
        {
            if ((o.c - c).magnitude > Reach + o.Reach) return false;
            if (box && o.box) return !Separated(o);
            if (box) return o.Overlaps(this);
            return o.Distance(o.NearestOn(a, b)) <= r;
        }

        bool Separated(Shape o)
        {
            for (int i = 0; i < 15; i++)
            {
                Vector3 l = i < 3 ? Axis(i) : i < 6 ? o.Axis(i - 3) : Vector3.Cross(Axis((i - 6) / 3), o.Axis((i - 6) % 3));
                if (l.sqrMagnitude < 1e-8f) continue;
                if (Math.Abs(Vector3.Dot(o.c - c, l)) > Extent(l) + o.Extent(l) + 1e-5f) return true;
            }
            return false;
        }

        float Extent(Vector3 l) { return h.x * Math.Abs(Vector3.Dot(ux, l)) + h.y * Math.Abs(Vector3.Dot(uy, l)) + h.z * Math.Abs(Vector3.Dot(uz, l)); }

        // First hit of the ray o + t d (d unit) with this shape grown by grow; none when o starts inside.
        public bool Ray(Vector3 o, Vector3 d, float grow, out float t, out Vector3 n)
        {
            t = float.MaxValue;
            n = Vector3.zero;
            if (box) return RayBox(o, d, grow, ref t, ref n);
            float R = r + grow;
            if ((o - Closest(o)).magnitude <= R) return false;
            RaySphere(o, d, a, R, ref t, ref n);
            RaySphere(o, d, b, R, ref t, ref n);
            Vector3 ab = b - a;
            float len = ab.magnitude;
            if (len > 1e-6f)
            {
                Vector3 u = ab / len, op = (o - a) - u * Vector3.Dot(o - a, u), dp = d - u * Vector3.Dot(d, u);
                float qa = Vector3.Dot(dp, dp), qb = 2f * Vector3.Dot(op, dp), qc = Vector3.Dot(op, op) - R * R;
                float disc = qb * qb - 4f * qa * qc;
                if (qa > 1e-9f && disc >= 0f)
                {
                    float tc = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
                    float s = Vector3.Dot(o + d * tc - a, u);
                    if (tc >= 0f && tc < t && s >= 0f && s <= len)
                    {
                        t = tc;
                        n = (o + d * tc - (a + u * s)).normalized;
                    }
                }
            }
            return t < float.MaxValue;
        }

        static void RaySphere(Vector3 o, Vector3 d, Vector3 c, float R, ref float t, ref Vector3 n)
        {
            Vector3 oc = o - c;
            float b = Vector3.Dot(oc, d), disc = b * b - (Vector3.Dot(oc, oc) - R * R);
            if (disc < 0f) return;
            float ts = -b - (float)Math.Sqrt(disc);
            if (ts >= 0f && ts < t)
            {
                t = ts;
                n = (o + d * ts - c).normalized;
            }
        }

        bool RayBox(Vector3 o, Vector3 d, float grow, ref float t, ref Vector3 n)
        {
            float tmin = float.MinValue, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float lo = Vector3.Dot(o - c, Axis(i)), ld = Vector3.Dot(d, Axis(i)), H = h[i] + grow;
                if (Math.Abs(ld) < 1e-9f)
                {
                    if (Math.Abs(lo) > H) return false;
                    continue;
                }
                float t1 = (-H - lo) / ld, t2 = (H - lo) / ld;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; }
                if (t1 > tmin) { tmin = t1; n = Axis(i) * (ld > 0f ? -1f : 1f); }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (tmin < 0f) return false;
            t = tmin;
            return true;
        }
    }
}
