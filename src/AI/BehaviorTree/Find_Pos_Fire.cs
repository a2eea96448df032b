/*
 * Leaf that, when a living target exists, stores the target's current position as the brain's
 * Attack position and succeeds. It fails when there is no target, no transform or a dead target,
 * and it decides on Behave's first step, inside OnEnter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace AI.BehaviorTree
{
    public class Find_Pos_Fire : AIControllerLeaf
    {
       
        public override void OnEnter()
        {
            base.OnEnter();            
        }

        public override IEnumerator Behave()
        {

            if (ai._targetAct == null || ai._targetAct.transform == null || !ai._targetAct._char.isAlive)
            {
                PerformLeaveNode(BH_ReturnCode.Failure);
            }
            else
            {
                Vector3 targetpos = FindPosToFire();
                // Vector3.zero counts as no position, so a target standing exactly at the world
                // origin makes the node fail.
                if (targetpos != Vector3.zero)
                {
                    ai.Brain.posDict[Positions.Attack] = FindPosToFire();

                    PerformLeaveNode(BH_ReturnCode.Success);
                }
                else
                {
                    PerformLeaveNode(BH_ReturnCode.Failure);
                }
            }

            yield return null;
        }

        public Vector3 FindPosToFire()
        { 
            return ai._targetAct.transform.position;
        }
    }
}
