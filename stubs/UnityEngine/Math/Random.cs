// Stand-in for Unity's Random (engine not available here): a fixed-seed generator, reseeded on Engine.Reset.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Draws from a fixed-seed System.Random that is rebuilt on each Engine.OnReset, so every run
    /// repeats the same sequence, unlike Unity, which seeds its generator at random on startup.
    /// </summary>
    public static class Random
    {
        internal const int Seed = 12345;
        static System.Random rng = new System.Random(Seed);

        static Random() { Engine.OnReset += ResetSeed; }

        internal static void ResetSeed() { rng = new System.Random(Seed); }

        public static float value { get { return (float)(rng.Next(0, 16777217) / 16777216.0); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max) { return max <= min ? min : min + rng.Next(max - min); }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(value * 2f - 1f, value * 2f - 1f, value * 2f - 1f);
                    if (p.sqrMagnitude <= 1f) return p;
                }
            }
        }
    }
}
