/*
 * Decorator that runs its single child with probability chance and otherwise fails at once; the
 * child's result is passed up unchanged and the child is switched off.
 */
using UnityEngine;

namespace AI.BehaviorTree
{
    public class Chance : Node
    {
        public float chance = 0.5f;

        public override void UpdateNode()
        {
            ReturnCode = firstChildNode.ReturnCode;
            ChildNodes[0].SetBehavior(false);
            PerformLeaveNode(ReturnCode);
        }


        public override void OnEnter()
        {
            base.OnEnter();
            // Random.value lies in [0,1], so chance 1 always runs the child and 0.5 runs it about
            // half the time.
            if (Random.value <= chance)
            {
                
                ChildNodes[0].SetBehavior(true);
            }
            else
            {
                PerformLeaveNode(BH_ReturnCode.Failure);
            }
        }
    }
}
