// Stand-in for Unity's Material, Mesh, Texture and Texture2D (engine not available here): named data, no pixels.
namespace UnityEngine
{
    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
            color = Color.white;
        }

        internal Material(Material source)
        {
            name = source.name + " (Instance)";
            color = source.color;
        }

        public Color color { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Mesh(string name) { this.name = name; }
    }

    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(string name) : base(name) { }
    }
}
