// Stand-in for Unity's navigation (engine not available here): the level's ground is the nav mesh, paths are straight lines.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Treats every path as a straight line. CalculatePath always returns true with just the two
    /// end points and ignores areaMask and obstacles. NavMeshAgent's Walk moves at full speed
    /// straight at the destination, with no acceleration or avoidance, and pathPending is always
    /// false, unlike Unity's agent, which plans over a baked mesh. FindClosestEdge measures to the
    /// border of the top face of the box collider under a point, or to a nearer static box standing
    /// on it.
    /// </summary>
    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        internal Vector3 normal;
        internal bool hit;
    }

    public static class NavMesh
    {
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            return true;
        }

        // The nearest border point of the top face of the box collider right under position, or of
        // the footprint of a static box standing on it (an obstacle cut out of the nav mesh).
        internal static bool FindClosestEdge(Vector3 position, Transform ignore, out NavMeshHit hit)
        {
            hit = new NavMeshHit();
            RaycastHit ground;
            if (!Physics.Cast(position + Vector3.up * 0.5f, Vector3.down, 0f, float.MaxValue, -1, c => c.isTrigger || c.Under(ignore), out ground)
                || !(ground.collider is BoxCollider))
                return false;
            Shape box = ground.collider.WorldShape();
            int up = 0;
            for (int k = 1; k < 3; k++)
                if (Math.Abs(box.Axis(k).y) > Math.Abs(box.Axis(up).y)) up = k;
            int i = (up + 1) % 3, j = (up + 2) % 3;
            Vector3 top = box.c + box.Axis(up) * (box.Axis(up).y < 0f ? -box.h[up] : box.h[up]);
            float li = Mathf.Clamp(Vector3.Dot(position - box.c, box.Axis(i)), -box.h[i], box.h[i]);
            float lj = Mathf.Clamp(Vector3.Dot(position - box.c, box.Axis(j)), -box.h[j], box.h[j]);
            float[] gaps = { box.h[i] - li, box.h[i] + li, box.h[j] - lj, box.h[j] + lj };
            int e = 0;
            for (int k = 1; k < 4; k++)
                if (gaps[k] < gaps[e]) e = k;
            Vector3 outward = (e < 2 ? box.Axis(i) : box.Axis(j)) * (e % 2 == 0 ? 1f : -1f);
            hit.position = top + box.Axis(i) * li + box.Axis(j) * lj + outward * gaps[e];
            hit.distance = gaps[e];
            hit.normal = -outward;
            hit.hit = true;
            foreach (Collider c in Physics.Colliders())
            {
                if (!(c is BoxCollider) || c.isTrigger || !c.gameObject.isStatic || c == ground.collider) continue;
                Vector3 q = c.WorldShape().Closest(position), away = new Vector3(position.x - q.x, 0f, position.z - q.z);
                if (Math.Abs(q.y - top.y) > 1f || away.magnitude >= hit.distance || away.magnitude < 1e-3f) continue;
                hit.position = new Vector3(q.x, top.y, q.z);
                hit.distance = away.magnitude;
                hit.normal = away.normalized;
            }
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        internal float angularSpeed = 120f;
        [NonSerialized] bool moving, stopped;
        [NonSerialized] Vector3 target, v;

        public bool hasPath { get { return moving; } }
        public bool pathPending { get { return false; } }
        public Vector3 velocity { get { return v; } }
        public float remainingDistance { get { return moving ? (target - transform.position).magnitude : 0f; } }

        public Vector3 destination
        {
            get { return moving ? target : transform.position; }
            set { SetDestination(value); }
        }

        public NavMeshPath path
        {
            get { return new NavMeshPath { corners = moving ? new[] { transform.position, target } : new Vector3[0] }; }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!enabled || !gameObject.activeInHierarchy)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            this.target = target;
            moving = true;
            return true;
        }

        public void Stop() { stopped = true; }
        public void Resume() { stopped = false; }
        public void ResetPath() { moving = false; }

        public bool FindClosestEdge(out NavMeshHit hit) { return NavMesh.FindClosestEdge(transform.position, transform.root, out hit); }

        // Each frame: straight towards the destination at speed, turning to face the way it goes.
        internal void Walk()
        {
            v = Vector3.zero;
            if (!enabled) moving = false;
            if (!moving || stopped) return;
            Vector3 to = target - transform.position;
            float left = to.magnitude;
            if (left <= stoppingDistance) return;
            float step = Math.Min(speed * Time.deltaTime, left);
            transform.position += to / left * step;
            v = to / left * (step / Time.deltaTime);
            Vector3 flat = new Vector3(to.x, 0f, to.z);
            if (flat.sqrMagnitude > 1e-6f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * Time.deltaTime);
            if (step >= left) moving = false;
        }
    }
}
