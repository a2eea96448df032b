// Stand-in for Unity's Camera (engine not available here): a perspective projection from its transform and vertical field of view.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        internal float fov = 60f;

        public float fieldOfView { get { return fov; } set { fov = value; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float halfHeight = (float)Math.Tan(fov * Mathf.Deg2Rad * 0.5f) * p.z;
            float aspect = (float)Screen.width / Screen.height;
            return new Vector3(0.5f + p.x / (2f * halfHeight * aspect), 0.5f + p.y / (2f * halfHeight), p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }
}
