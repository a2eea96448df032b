/*
 * Leaf base for yes/no checks: subclasses report returnOnTrue when a check holds and
 * opposite(returnOnTrue) otherwise.
 */
using UnityEngine;

namespace AI.BehaviorTree
{
    public class AIControllerConditions : AIControllerLeaf
    {
        public bool runsParallel;
        public BH_ReturnCode returnOnTrue = BH_ReturnCode.Success;

        /// <summary>
        /// Failure becomes Success; every other code, Running and Inactive included, becomes
        /// Failure.
        /// </summary>
        protected BH_ReturnCode opposite(BH_ReturnCode defReturn)
        {
            if(defReturn == BH_ReturnCode.Failure)
            {
                return BH_ReturnCode.Success;
            }
            return BH_ReturnCode.Failure;
        }
    }
}
