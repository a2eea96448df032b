using UnityEngine;

namespace AI.BehaviorTree
{
    /// <summary>
    /// Selctors check the first child node, if this will retun a failue, tha selctors activates the next child node , continuing until the end
    /// </summary>
    public class Selector : Node
    {

        /// <summary>
        /// Only the first Success or Failure found ends this pass; a failed child starts its next
        /// sibling.
        /// </summary>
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
                    ChildNodes[i].SetBehavior(false);
                    int next = i + 1;
                    if (next >= ChildNodes.Length)
                    {
                        PerformLeaveNode(BH_ReturnCode.Failure);
                        break;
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
            // Only the first child starts; the others wait until an earlier sibling fails.
            firstChildNode.SetBehavior(true);
        }
    }
}
