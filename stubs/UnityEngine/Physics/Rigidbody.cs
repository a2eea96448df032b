// Stand-in for Unity's Rigidbody (engine not available here): velocity, gravity and forces, integrated each fixed step; stops on what it falls onto.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        /// <summary>
        /// These are internal fields here, while Unity exposes mass and useGravity as public
        /// properties.
        /// </summary>
        internal float mass = 1f;
        internal bool useGravity = true;
        internal bool sleeping;
        Vector3 v, w;

        public bool isKinematic;
        public bool freezeRotation;
        public Vector3 velocity { get { return v; } set { v = value; sleeping = false; } }
        public Vector3 angularVelocity { get { return w; } set { w = value; } }

        public void Sleep()
        {
            sleeping = true;
            v = w = Vector3.zero;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            v += Change(force, mode);
            sleeping = false;
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            // Torque is scaled by mass alone, not by the inertia tensor as in Unity.
            if (!freezeRotation) w += Change(torque, mode);
            sleeping = false;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return f * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                case ForceMode.Impulse: return f / mass;
                default: return f;
            }
        }

        // One fixed step: gravity, the move along the velocity, and a stop on the first solid collider in the way.
        internal void Integrate()
        {
            if (isKinematic || sleeping || !gameObject.activeInHierarchy) return;
            if (useGravity) v += Physics.gravity * Time.fixedDeltaTime;
            if (!freezeRotation && w != Vector3.zero)
                transform.rotation = Quaternion.Euler(w * (Mathf.Rad2Deg * Time.fixedDeltaTime)) * transform.rotation;
            Vector3 step = v * Time.fixedDeltaTime;
            if (step == Vector3.zero) return;
            float size = 0f;
            foreach (Collider c in GetComponentsInChildren<Collider>())
            {
                Shape s = c.WorldShape();
                if (c.enabled && !c.isTrigger) size = Math.Max(size, s.box ? Math.Min(s.h.x, Math.Min(s.h.y, s.h.z)) : s.r);
            }
            RaycastHit hit;
            if (Physics.Cast(transform.position, step, size * 0.9f, step.magnitude, -1, c => c.isTrigger || c.Under(transform), out hit))
            {
                transform.position += step.normalized * hit.distance;
                v -= hit.normal * Vector3.Dot(v, hit.normal);
                // Unity sleeps a body only once its motion stays small, while here hitting a
                // mostly upward-facing surface sleeps it at once.
                if (hit.normal.y > 0.7f) Sleep();
            }
            else
                transform.position += step;
        }
    }
}
