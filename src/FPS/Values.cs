/*
 * Holds reward point constants reachable statically, plus a scene singleton set in Awake.
 */
using UnityEngine;

namespace FPS
{
    public class Values : MonoBehaviour
    {
        static RewardPoints _points = new RewardPoints();
        public static RewardPoints Points{ get{return _points;}}
       
        /// <summary>
        /// The last Values instance to run Awake is the one stored here.
        /// </summary>
        public static Values inst;
        void Awake()
        {
            inst = this;
        }
        void Start ()
        {	
        }

        /// <summary>
        /// Points per kill and per captured area.
        /// </summary>
        public class RewardPoints
        {
            public const int _kill          = 5;
            public const int _areaCaptured  = 10;
        }
    }
}
