/*
 * Condition leaf reporting returnOnTrue when a target exists and is in sight, checked once on
 * Behave's first step.
 */
using UnityEngine;
using System.Collections;
using AI.BehaviorTree;
namespace AI
{
    public class OnTargetInSight : AIControllerConditions
    {                
        public override IEnumerator Behave()
        {
            if (ai._targetAct != null && ai._targetAct.isInSight)
            {
                PerformLeaveNode(returnOnTrue);
                Debug.Log("INSIGHT");
            }
            else
            {
                // With runsParallel set, a miss reports nothing and the node stays Running.
                if(!runsParallel)
                {

                    PerformLeaveNode(opposite(returnOnTrue));
                }
                
            }
            yield return null;
        }
        
    }
}
