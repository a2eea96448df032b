// Stand-in for Unity's Light, ParticleSystem and Gizmos (engine not available here): keep their values, draw nothing.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }

    public sealed class ParticleSystem : Component
    {
        internal bool isPlaying;
        internal int emitted;

        /// <summary>
        /// This only counts, while Unity spawns the particles.
        /// </summary>
        public void Emit(int count) { emitted += count; }

        public void Play(bool withChildren)
        {
            if (!withChildren) { isPlaying = true; return; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.isPlaying = true;
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
