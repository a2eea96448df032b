// Stand-in for Standard Assets' TiltShift image effect (nothing is drawn: it keeps its settings) and the CinematicEffects namespace.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class TiltShift : MonoBehaviour
    {
        public float blurArea = 1f;
        public float maxBlurSize = 5f;
    }
}

namespace UnityStandardAssets.CinematicEffects
{
    // Imported by Player/PlayerCameraEffects.cs; nothing in it is used.
    internal static class Placeholder { }
}
