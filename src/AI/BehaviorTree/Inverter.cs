/*
 * Decorator that enables its single child when switched on, then turns a child Success into
 * Failure and a child Failure into Success; other child codes leave it Running.
 */
using UnityEngine;

namespace AI.BehaviorTree
{
    public class Inverter : Node
    {
        public override void UpdateNode()
        {
            base.UpdateNode();
            if (firstChildNode.ReturnCode == BH_ReturnCode.Success)
            {
                PerformLeaveNode(BH_ReturnCode.Failure);
            }
            else if (firstChildNode.ReturnCode == BH_ReturnCode.Failure)
            {
                PerformLeaveNode(BH_ReturnCode.Success);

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
