// Stand-in for Unity's LayerMask (engine not available here): a 32-bit layer bit mask.
namespace UnityEngine
{
    public struct LayerMask
    {
        internal int value;

        public static implicit operator int(LayerMask mask) { return mask.value; }
    }
}
