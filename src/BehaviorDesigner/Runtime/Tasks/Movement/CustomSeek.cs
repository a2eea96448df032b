/*
 * Tree action that walks the NavMesh agent toward a target transform, or toward a fixed position
 * when the transform is null, aiming at a random point within randomRadius of it. Target() picks
 * that point and records the exact target position, and CheckExactTargetPos samples the position
 * again. OnUpdate compares the two every frameThrottle+1 updates and chooses a new random point
 * only when the target has moved. The task succeeds once the remaining path distance is under
 * arriveDistance, and keeps running otherwise.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskCategory("Movement")]
    [TaskDescription("Seek the target specified using the Unity NavMesh.")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}SeekIcon.png")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/Movement/documentation.php?id=3")]
    public class CustomSeek : NavMeshAgentMovement
    {
        [Tooltip("The transform that the agent is moving towards")]
        public SharedTransform targetTransform;
        [Tooltip("If target is null then use the target position")]
        public SharedVector3 targetPosition;
        [Tooltip("The agent has arrived when the magnitude is less than this value")]
        public SharedFloat arriveDistance = 0.1f;
        public SharedFloat randomRadius = 2;
        /// <summary>
        /// With the value 2, the target position is sampled on every third update.
        /// </summary>
        public int frameThrottle = 2;
        private Vector3 exactTargetPos;
        private Vector3 prevExactTargetPos;
        private Vector3 prevRandomPosition;
        /// <summary>
        /// OnStart does not reset frameCount, so the sampling phase carries over between runs.
        /// </summary>
        private int frameCount;
        // Seek around the specified target using the NavMesh.
        public override void OnStart()
        {
            base.OnStart();

            // The agent is halted while the destination is replaced, then resumed.
            navMeshAgent.Stop();
            navMeshAgent.destination = Target();
            navMeshAgent.Resume();

            // Store the target vectors.
            if (targetTransform.Value != null)
            {
                exactTargetPos = targetTransform.Value.position;
            }
            else
            {
                exactTargetPos = targetPosition.Value;
            }
        }

        public override TaskStatus OnUpdate()
        {
            // Re-enables an agent that was switched off elsewhere, for example by AIController on
            // death or round end.
            if (navMeshAgent.enabled == false)
            {
                navMeshAgent.enabled = true;
            }

            if (
                !navMeshAgent.pathPending &&
                navMeshAgent.remainingDistance < arriveDistance.Value
                )
            {
                // The agent has arrived when the magnitude is less than the arrive distance.
                return TaskStatus.Success;
            }


            if (frameCount == 0)
            {
                // Shifts the last sample into prevExactTargetPos before reading the current
                // position.
                CheckExactTargetPos();
                if (exactTargetPos != prevExactTargetPos)
                {

                    Vector3 newRndPos = Target();
                    // While a path is still being computed, the new point is dropped. Target() has
                    // already moved prevExactTargetPos forward, so no new request is made until
                    // the target moves again.
                    if (prevRandomPosition != newRndPos && !navMeshAgent.pathPending)
                    {
                        prevRandomPosition = newRndPos;
                        navMeshAgent.SetDestination(newRndPos);
                        navMeshAgent.Resume();
                    }
                }
            }
            CountFrameThrottle();

            return TaskStatus.Running;

        }

        /// <summary>
        /// Besides returning the destination, it shifts exactTargetPos into prevExactTargetPos and
        /// stores the current target position, so it and CheckExactTargetPos share that pair of
        /// fields.
        /// </summary>
        private Vector3 Target()
        {
            // Determine a destination randomly within the randomRadius.
            Vector3 offset = UnityEngine.Random.insideUnitCircle * randomRadius.Value;
            offset.y = 0;
            prevExactTargetPos = exactTargetPos;

            if (targetTransform.Value != null)
            {
                exactTargetPos = targetTransform.Value.position;
                return targetTransform.Value.position + offset;
            }

            exactTargetPos = targetPosition.Value;
            return targetPosition.Value + offset;
        }

        private void CheckExactTargetPos()
        {

            prevExactTargetPos = exactTargetPos;

            if (targetTransform.Value != null)
            {
                exactTargetPos = targetTransform.Value.position;
            }
            else
            {
                exactTargetPos = targetPosition.Value;

            }
        }
        // Reset the public variables
        public override void OnReset()
        {
            base.OnReset();

            arriveDistance = 0.1f;
            targetTransform = null;
            targetPosition = Vector3.zero;
        }

        /// <summary>
        /// Counts 1, 2, 3 and wraps to 0, so with frameThrottle 2 OnUpdate samples on one update in
        /// three.
        /// </summary>
        private void CountFrameThrottle()
        {
            frameCount++;
            if (frameCount > frameThrottle)
            {
                frameCount = 0;
            }
        }
       
    }
}
