/*
 * Composite that runs its children in order: it enables the first child on entry and moves to the
 * next after each Success. It fails once any child reports Failure and succeeds after the last
 * child has succeeded.
 */
using UnityEngine;
using AI.BehaviorTree;
namespace AI.BehaviorTree
{
    public class Sequence : Node
    {

        public override void UpdateNode()
        {
            ReturnCode = BH_ReturnCode.Running;

            for (int i = 0; i < ChildNodes.Length; i++)
            {

                if (ChildNodes[i].ReturnCode == BH_ReturnCode.Failure)
                {
                    PerformLeaveNode(BH_ReturnCode.Failure);
                    break;
                }
                else if (ChildNodes[i].ReturnCode == BH_ReturnCode.Success)
                {                   
                    // Switching the finished child off resets it to Inactive, so the next scan
                    // passes it; the newly enabled child may call back into UpdateNode before this
                    // call returns.
                    ChildNodes[i].SetBehavior(false);
                    int next = i + 1;
                    if (next >= ChildNodes.Length)
                    {
                        PerformLeaveNode(BH_ReturnCode.Success);
                    }
                    else
                    {
                        ChildNodes[next].SetBehavior(true);
                    }
                }
            }
        }

        public override void OnEnter()
        {
            base.OnEnter();
            ChildNodes[0].SetBehavior(true);
        }
    }
}
