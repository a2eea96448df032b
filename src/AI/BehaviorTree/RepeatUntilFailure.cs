/*
 * Decorator that restarts its single child after every Success and, on the first child Failure,
 * leaves with shouldReturn (Success by default).
 */
using UnityEngine;

namespace AI.BehaviorTree
{
    public class RepeatUntilFailure : Node
    {

        public BH_ReturnCode shouldReturn = BH_ReturnCode.Success;
        public override void UpdateNode()
        {
            base.UpdateNode();           
            if (ChildNodes[0].ReturnCode == BH_ReturnCode.Success)
            {
                // Re-enabling resets the child to Running and starts its Behave again; other child
                // codes are ignored.
                ChildNodes[0].SetBehavior(true);
            }
            else if (ChildNodes[0].ReturnCode == BH_ReturnCode.Failure)
            {              
                PerformLeaveNode(shouldReturn);
            }
        }

        public override void SetBehavior(bool set)
        {
            base.SetBehavior(set);
            if (set)
            {
                ChildNodes[0].SetBehavior(true);
            }                
        }
    }
}
