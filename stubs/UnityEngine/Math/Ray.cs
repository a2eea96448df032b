// Stand-in for Unity's Ray (engine not available here): an origin and a unit direction.
namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        internal Vector3 origin { get; set; }
        internal Vector3 direction { get; set; }

        internal Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }
}
