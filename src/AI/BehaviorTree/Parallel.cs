/*
 * Composite that enables every child at once and derives its result from the codes they report. On
 * each child callback, UpdateNode scans all children and counts and switches off the finished
 * ones. It then either leaves immediately or, in the all-must-agree modes, waits until a counter
 * reaches the number of children.
 */
using UnityEngine;

namespace AI.BehaviorTree
{
    public class Parallel : Node
    {
        public bool failAllForFailure = false;// all child nodes need to fail to return a failure message
        public bool succesAllForSucces = false;// all child nodes need to sucees to be returning a sucess;

        /// <summary>
        /// A child is counted once, because SetBehavior(false) resets its code to Inactive so later
        /// scans skip it; both counters reset only in OnLeave.
        /// </summary>
        public int successCount = 0;
        public int failCount = 0;
        /// <summary>
        /// Modes: with both flags false, or both true, the first finished child decides. With
        /// succesAllForSucces alone, any Failure fails and Success needs every child. With
        /// failAllForFailure alone, any Success succeeds and Failure needs every child.
        /// </summary>
        public override void UpdateNode()
        {
            for (int i = 0; i < ChildNodes.Length; i++)
            {
                int next = i + 1;

                if (ChildNodes[i].ReturnCode == BH_ReturnCode.Success)
                {
                    ++successCount;
                    ChildNodes[i].SetBehavior(false);
                    if (!succesAllForSucces)
                    {
                        PerformLeaveNode(BH_ReturnCode.Success);
                        break;
                    }
                    else if (failAllForFailure)
                    {
                        PerformLeaveNode(BH_ReturnCode.Success);
                        break;
                    }
                }
                else if (ChildNodes[i].ReturnCode == BH_ReturnCode.Failure)
                {
                    ++failCount;
                    ChildNodes[i].SetBehavior(false);

                    if (succesAllForSucces)
                    {
                        PerformLeaveNode(BH_ReturnCode.Failure);
                        break;
                    }

                    if (!failAllForFailure)
                    {
                        PerformLeaveNode(BH_ReturnCode.Failure);
                        break;
                    }
                }
            }

            CheckForAllFinischedCondition();
        }

        protected override void PerformLeaveNode(BH_ReturnCode returnCode)
        {
            base.PerformLeaveNode(returnCode);
        }

        public override void OnEnter()
        {
            base.OnEnter();
            // A child that finishes during its own OnEnter calls back into UpdateNode before this
            // loop has enabled the remaining children.
            foreach (var item in ChildNodes)
            {
                item.SetBehavior(true);
            }
        }

        public override void OnLeave()
        {
            base.OnLeave();
            successCount = 0;
            failCount = 0;
        }

        void CheckForAllFinischedCondition()
        {
            // Example: three children with only succesAllForSucces set; the successes arrive on
            // separate callbacks, successCount goes 1, 2, 3, and the third callback sees 3 ==
            // ChildNodes.Length and leaves with Success.
            if (succesAllForSucces && CheckIfAllChildsFinished(BH_ReturnCode.Success))
            {
                PerformLeaveNode(BH_ReturnCode.Success);
                return;
            }

            if (failAllForFailure && CheckIfAllChildsFinished(BH_ReturnCode.Failure))
            {
                PerformLeaveNode(BH_ReturnCode.Failure);
                return;
            }
        }
        /// <summary>
        /// Any code other than Success or Failure yields false.
        /// </summary>
        bool CheckIfAllChildsFinished(BH_ReturnCode how)
        {
            if(how == BH_ReturnCode.Failure)
            {

                if (this.failCount == ChildNodes.Length)
                {
                    return true;
                }
                return false;
            }
            if(how == BH_ReturnCode.Success)
            {
                if (this.successCount == ChildNodes.Length)
                {
                    return true;
                }
                return false;
            }
            return false;

        }
    }

}
