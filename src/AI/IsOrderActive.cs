/*
 * Condition leaf reporting returnOnTrue when the brain holds any order other than NONE, checked
 * once on Behave's first step.
 */
using UnityEngine;
using System.Collections;
using AI.BehaviorTree;
namespace AI
{
    public class IsOrderActive : AIControllerConditions
    {
        public override IEnumerator Behave()
        {
            if (ai.Brain._orderAct != OrderIndividual.NONE)
            {
                PerformLeaveNode(returnOnTrue);
            }
            else
            {
                // With runsParallel set, a missing order reports nothing and the node stays
                // Running.
                if(!runsParallel)
                {
                    PerformLeaveNode(opposite(returnOnTrue));
                }
                
               
            }
            yield return null;
        }
    }
}
