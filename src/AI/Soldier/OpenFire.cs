/*
 * Leaf that stops the AI's movement, then succeeds if a target exists and is in sight and fails
 * otherwise. Leaving the node calls ai.RotateSetToTarget(false).
 */
using UnityEngine;
using System.Collections;

namespace AI.Soldier
{
    public class OpenFire : AIControllerLeaf
    {
        
        public int hitCount = 0;
        public float waitTimeLostSight = 1f;

        protected override void Start()
        {
            base.Start();
            hitCount = 0;
        }
        public override IEnumerator Behave()
        {
            hitCount = 0;
            ai.MovementStop();
            if (ai._targetAct != null && ai._targetAct.isInSight)
            {
                Debug.Log("_targetAct");
                PerformLeaveNode(AI.BehaviorTree.BH_ReturnCode.Success);
            }
            else
            {
                PerformLeaveNode(AI.BehaviorTree.BH_ReturnCode.Failure);
            }

            yield return null;           
            
           

        }

        /// <summary>
        /// OnLeave runs through SetBehavior(false), not PerformLeaveNode, so this call happens when
        /// the parent switches the node off.
        /// </summary>
        public override void OnLeave()
        {
            base.OnLeave();
            ai.RotateSetToTarget(false);
        }
    }
}
