/*
 * Leaf that stores the agent's nearest navmesh edge as the brain's Cover position and succeeds
 * when that edge lies closer than maxDistance; otherwise, or when no edge is found, it fails.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace AI
{
    public class Find_Pos_Cover : AIControllerLeaf
    {
        List<Vector3> coverPositions = new List<Vector3>();
        public float maxDistance = 10f;
        protected override void Awake()
        {
            base.Awake();


        }

        public override IEnumerator Behave()
        {
            NavMeshHit hit;
            // FindClosestEdge gives the nearest navmesh border, used here as cover; with none the
            // node fails.
            if (ai._agent.FindClosestEdge(out hit))
            {
                // The comparison is strict: with maxDistance 10, an edge 9.9 units away is used
                // and one exactly 10 units away fails.
                if (hit.distance < maxDistance)
                {
                    ai.Brain.posDict[Positions.Cover] = hit.position;
                    PerformLeaveNode(BehaviorTree.BH_ReturnCode.Success);
                }
                else
                {
                    PerformLeaveNode(BehaviorTree.BH_ReturnCode.Failure);
                }
            }
            else
            {
                PerformLeaveNode(BehaviorTree.BH_ReturnCode.Failure);
            }

            yield return null;
        }

    }
}
