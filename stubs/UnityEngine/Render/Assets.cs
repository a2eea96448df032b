// Stand-in for Unity's Material, Mesh, Texture and Texture2D (engine not available here): named data, no pixels.
namespace UnityEngine
{
    public class Material : Object
    {
        internal Material(string name)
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
        internal Mesh(string name) { this.name = name; }
    }

    public class Texture : Object
    {
        internal Texture(string name) { this.name = name; }
    }

    public sealed class Texture2D : Texture
    {
        internal Texture2D(string name) : base(name) { }
    }
}
