// Stand-in for Unity's CharacterController (engine not available here): an upright capsule that Move slides out of solid colliders.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Moves the capsule along the motion in at most 20 substeps and pushes it out of each enabled
    /// non-trigger collider that is not under its own transform. It has no slope limit, step offset
    /// or skin width, unlike Unity's controller. Hits are reported through OnControllerColliderHit
    /// once per collider.
    /// </summary>
    public class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float height { get; set; } = 2f;
        public float radius { get; set; } = 0.5f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        internal override Shape WorldShape() { return Capsule(center, radius, height, 1); }

        // Moves in small steps; after each, pushes the capsule out of every solid collider it overlaps.
        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            Vector3 start = transform.position;
            List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
            List<Collider> others = Physics.Colliders().FindAll(c => !c.isTrigger && !c.Under(transform));
            float r = WorldShape().r;
            int steps = Math.Min(20, (int)Math.Ceiling(motion.magnitude / Math.Max(r * 0.5f, 0.01f)) + 1);
            for (int i = 0; i < steps; i++)
            {
                transform.position += motion / steps;
                for (int pass = 0; pass < 2; pass++)
                    foreach (Collider c in others)
                    {
                        Shape me = WorldShape(), it = c.WorldShape();
                        if ((it.c - me.c).magnitude > it.Reach + me.Reach) continue;
                        Vector3 p = it.NearestOn(me.a, me.b), push = it.Push(p, me.r);
                        if (push == Vector3.zero) continue;
                        transform.position += push;
                        Vector3 n = push.normalized;
                        flags |= n.y > 0.7f ? CollisionFlags.Below : n.y < -0.7f ? CollisionFlags.Above : CollisionFlags.Sides;
                        if (!hits.Exists(h => h.collider == c))
                            hits.Add(new ControllerColliderHit { controller = this, collider = c, normal = n, point = p - n * me.r, moveDirection = motion.normalized });
                    }
            }
            isGrounded = (flags & CollisionFlags.Below) != 0;
            velocity = (transform.position - start) / Time.deltaTime;
            foreach (ControllerColliderHit hit in hits) Physics.SendAll(this, "OnControllerColliderHit", hit);
            return flags;
        }
    }
}
