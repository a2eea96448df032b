// Stand-in for Unity's Rect (engine not available here): a 2D rectangle.
namespace UnityEngine
{
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
            this.x = x; this.y = y; this.width = width; this.height = height;
        }

        internal float x { get; set; }
        internal float y { get; set; }
        public float width { get; set; }
        public float height { get; set; }
    }
}
