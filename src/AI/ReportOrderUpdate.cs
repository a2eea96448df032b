/*
 * Leaf that, on entry, raises an OrderUpdateEvent carrying the brain's current order, the
 * succeeded flag and the controller, then leaves with shouldReturn.
 */
using UnityEngine;
using Events.AI;
using AI.BehaviorTree;

namespace AI
{
    public class ReportOrderUpdate : AIControllerLeaf
    {
        public bool succeeded = false;
        public BH_ReturnCode shouldReturn = BH_ReturnCode.Success;

        public override void OnEnter()
        {
            base.OnEnter();
            ai._eventMgr.Raise(new OrderUpdateEvent(ai.Brain._orderAct, succeeded,ai));

            // Leaving inside OnEnter calls the parent's UpdateNode before the parent's
            // SetBehavior(true) has returned.
            PerformLeaveNode(shouldReturn);
           
        }
    }
}
