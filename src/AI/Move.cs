/*
 * Leaf that walks the AI to the position stored under movePos in the brain's position dictionary.
 * Behave starts the movement, then polls every targetReachedCheckRate seconds until
 * MovmentCheckTargetReached(minDistToTargert) holds, and then succeeds.
 */
using UnityEngine;
using System.Collections;

namespace AI
{
    public class Move : AIControllerLeaf
    {
        public Positions movePos;
        public Character.MovementState movementType;

        bool targetReached = false;
        bool walkSlow = false;
        public float targetReachedCheckRate = 0.1f, minDistToTargert = 1, minDistSlowWalk = 5;
        Vector3 targetPos = Vector3.zero;
        public override void OnEnter()
        {
            base.OnEnter();
        }

        public override IEnumerator Behave()
        {
            targetReached = false;
            walkSlow = false;
            // The position is read on each entry, so every run uses the position the brain stored
            // most recently.
            targetPos = ai.Brain.posDict[movePos];

            // When the move cannot start the node leaves with Failure and ends here.
            if (!ai.MovementStart(targetPos))
            {
                PerformLeaveNode(BehaviorTree.BH_ReturnCode.Failure);
                Debug.Log("CANT REACH TARGET");
                yield break;
            }
            yield return null;

            while (!targetReached)
            {
                // Set once per run, when the AI first comes within minDistSlowWalk (5 by default)
                // of the target.
                if(!walkSlow && Helper.InRangeCheck(ai.transform.position,targetPos,minDistSlowWalk))
                {
                    Debug.Log("walkSlow");
                    walkSlow = true;
                }

                yield return new WaitForSeconds(targetReachedCheckRate);
                targetReached = ai.MovmentCheckTargetReached(minDistToTargert);
            }

            PerformLeaveNode(BehaviorTree.BH_ReturnCode.Success);
        }

    }
}
