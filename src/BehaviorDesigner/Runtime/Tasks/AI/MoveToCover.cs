/*
 * Tree action that moves the AI to the nearest NavMesh edge as cover. OnStart looks up that edge
 * and starts the path only when the edge lies within maxDistance. OnUpdate fails when no cover was
 * found, requests the path again if the agent has lost it, and succeeds once the remaining
 * distance drops below stopingDist.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

using AI;
using Events;

namespace BehaviorDesigner.Runtime.Tasks.AI
{
    [TaskCategory("AI")]
    public class MoveToCover : AIAction
    {

        public float maxDistance = 10;
        public float randomRange = 3;

        public float stopingDist = 1;

        Vector3 coverPos = Vector3.zero;


       

        public override void OnStart()
        {
            base.OnStart();
            // Turned on first so that the NavMesh queries below run on an active agent.
            ai._agent.enabled = true;
            // Vector3.zero is the "no cover" marker that OnUpdate reads.
            coverPos = Vector3.zero;
            NavMeshHit hit;

            if (ai._agent.FindClosestEdge(out hit) && hit.distance < maxDistance)
            {
                    coverPos = hit.position;
                    // Replaces any path left by an earlier movement task.
                    ai.MovementStart(coverPos);
            }
            
        }

        public override TaskStatus OnUpdate()
        {
            if (coverPos == Vector3.zero)
            {
                return TaskStatus.Failure;
            }

            if (!ai._agent.pathPending && !ai._agent.hasPath)
            {
                ai.MovementStart(coverPos);
            }

            if (!ai._agent.pathPending && ai._agent.remainingDistance < stopingDist)
            {

                return TaskStatus.Success;


            }

            return TaskStatus.Running;
        }

    }
    
}
