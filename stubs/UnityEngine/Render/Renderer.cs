// Stand-in for Unity's Renderer, MeshRenderer, SkinnedMeshRenderer and ShadowCastingMode (engine not available here): keep their values, draw nothing.
using System;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}

namespace UnityEngine
{
    public class Renderer : Component
    {
        internal bool rendererEnabled = true;
        internal Material[] sharedMaterials = new Material[0];
        internal Rendering.ShadowCastingMode castMode = Rendering.ShadowCastingMode.On;
        [NonSerialized] Material[] instances;

        public bool enabled { get { return rendererEnabled; } set { rendererEnabled = value; } }
        public Rendering.ShadowCastingMode shadowCastingMode { get { return castMode; } set { castMode = value; } }

        // As in Unity, reading material(s) gives this renderer its own copies of the shared materials.
        public Material material
        {
            get { return sharedMaterials.Length == 0 ? null : Instance(0); }
            set
            {
                if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
                sharedMaterials[0] = value;
                if (instances != null && instances.Length > 0) instances[0] = null;
            }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[sharedMaterials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = Instance(i);
                return result;
            }
            set
            {
                sharedMaterials = value == null ? new Material[0] : (Material[])value.Clone();
                instances = null;
            }
        }

        Material Instance(int i)
        {
            if (instances == null || instances.Length != sharedMaterials.Length) instances = new Material[sharedMaterials.Length];
            Material shared = sharedMaterials[i];
            if (shared == null || ReferenceEquals(instances[i], shared)) return shared;
            Material copy = new Material(shared);
            sharedMaterials[i] = copy;
            instances[i] = copy;
            return copy;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
        public Bounds localBounds { get; set; }
        public bool updateWhenOffscreen { get; set; }
    }
}
