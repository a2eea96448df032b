/*
 * Maps sides to display colours, either fixed per side or relative to the viewer's own side.
 */
using UnityEngine;

namespace FPS
{
    public static class HelperFPS
    {
        /// <summary>
        /// Fixed colours: white for None, blue for Allies, red for Axis; any other value stays
        /// white.
        /// </summary>
        public static Color GetColorFromSide (Side Side)
        {
            Color c = Color.white;
            switch(Side)
            {
                case Side.None:
                c = Color.white;
                break;

                case Side.Allies:
                c = Color.blue;
                break;

                case Side.Axis:
                c = Color.red;
                break;
            }
            return c;
        }

        /// <summary>
        /// Relative to the viewer: white when checkSide is None, blue when it matches myside, red
        /// for any other side.
        /// </summary>
        public static Color GetFriendlyOrEnemyColor (Side myside, Side checkSide)
        {
            if(checkSide == Side.None)
            {
                return Color.white;
            }
            else if(myside == checkSide)
                return Color.blue;
            return Color.red;
        }
    }
}
