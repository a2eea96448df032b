/*
 * Selector-style composite: when switched on it enables its first child. Each update walks the
 * children, succeeding when one reports Success and enabling the next after each Failure.
 */
using UnityEngine;

namespace AI.BehaviorTree
{
    public class SelectorAndCondition : Node
    {
        public override void UpdateNode()
        {
            for (int i = 0; i < ChildNodes.Length; i++)
            {

                if (ChildNodes[i].ReturnCode == BH_ReturnCode.Success)
                {
                    PerformLeaveNode(BH_ReturnCode.Success);
                    break;
                }
                else if (ChildNodes[i].ReturnCode == BH_ReturnCode.Failure)
                {
                    // Switching the failed child off resets it to Inactive, so later scans pass
                    // over it.
                    ChildNodes[i].SetBehavior(false);
                    int next = i + 1;
                    if (next >= ChildNodes.Length)
                    {
                        // After the last child fails, the code is set here and the base UpdateNode
                        // is called instead of PerformLeaveNode, so this node's coroutines are not
                        // stopped.
                        ReturnCode = BH_ReturnCode.Failure;
                        base.UpdateNode();
                    }
                    else
                    {
                        ChildNodes[next].SetBehavior(true);                                              
                    }
                }
            }
        }

        public override void SetBehavior(bool set)
        {
            base.SetBehavior(set);
            if (set)
            {
                ChildNodes[0].SetBehavior(set);            
            }
        }
    }
}
