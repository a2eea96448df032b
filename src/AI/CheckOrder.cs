/*
 * Leaf that succeeds when the brain's active order equals OrderToCheck and fails otherwise,
 * deciding on Behave's first step inside OnEnter.
 */
using UnityEngine;
using System.Collections;

namespace AI
{
    public class CheckOrder : AIControllerLeaf
    {
        public OrderIndividual OrderToCheck;
        public override IEnumerator Behave()
        {     
            if(ai.Brain._orderAct == OrderToCheck)
            {
                PerformLeaveNode(BehaviorTree.BH_ReturnCode.Success);
            }
            else
            {
                PerformLeaveNode(BehaviorTree.BH_ReturnCode.Failure);
            }
            yield return null;
        }
    }
}
