/*
 * Behavior Designer task that patrols by wandering: when the NavMeshAgent gets within
 * arriveDistance, it picks a random point within radius of targetTransform, or of targetPosition
 * when no transform is set, then pauses waypointPauseDuration seconds after arriving. OnUpdate
 * returns Running on every path, so the task never finishes on its own.
 */
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;
using System.Collections;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [TaskCategory("Movement")]
    [TaskIcon("Assets/Behavior Designer Movement/Editor/Icons/{SkinColor}SeekIcon.png")]
    [TaskDescription("Seek the target specified using the Unity NavMesh.")]
    [HelpURL("http://www.opsive.com/assets/BehaviorDesigner/Movement/documentation.php?id=3")]
    public class PatrolArea : NavMeshAgentMovement
    {
        [Tooltip("The transform that the agent is moving towards")]
        public SharedTransform targetTransform;
        [Tooltip("If target is null then use the target position")]
        public SharedVector3 targetPosition;
        [Tooltip("The agent has arrived when the magnitude is less than this value")]
        public SharedFloat arriveDistance = 0.1f;
        [Tooltip("The length of time that the agent should pause when arriving at a waypoint")]
        public SharedFloat waypointPauseDuration = 0;
        public SharedFloat radius = 15;
        /// <summary>
        /// When set, OnStart makes the agent's current position the patrol centre by overwriting
        /// targetPosition.
        /// </summary>
        public bool patrolAroundCurrentPos;
        Vector3 prevPosition;
        /// <summary>
        /// True from picking a waypoint until the pause after arrival ends, so no other point is
        /// chosen meanwhile.
        /// </summary>
        bool waitOnWaypoint;
        float time;
        public bool waitAfterFail;

        public override void OnStart()
        {
            base.OnStart();
            // Resets all per-run state so a restarted task inherits no pause, fail wait or old
            // path.
            time = 0;
            navMeshAgent.enabled = true;
            waitAfterFail = false;
            waitOnWaypoint = false;
            navMeshAgent.ResetPath();
            if(patrolAroundCurrentPos)
            {
                targetPosition.Value = navMeshAgent.transform.position;
            }
            
        }

        public override TaskStatus OnUpdate()
        {
            if (waitAfterFail)
            {                
                return TaskStatus.Running;
            }
            // The pause counts only once the agent has no path; with waypointPauseDuration 0, the
            // first such frame ends it.
            if (waitOnWaypoint && !navMeshAgent.hasPath)
            {
                time += Time.deltaTime;
                if (time > waypointPauseDuration.Value)
                {
                    time = 0;
                    waitOnWaypoint = false;
                }
            }
            else if (!navMeshAgent.pathPending && navMeshAgent.remainingDistance < arriveDistance.Value && !waitOnWaypoint)
            {
                // If no route is found, the task idles 0.25 seconds; waitOnWaypoint is still set,
                // so a pause follows before the next try.
                if (!navMeshAgent.SetDestination(RandomTarget()))
                {
                    StartCoroutine(WaitAfterFail(0.25f));
                    
                }
                waitOnWaypoint = true;
            }           
            
            return TaskStatus.Running;
        }

        Vector3 RandomTarget()
        {
            // The offset lies at most radius units away horizontally, at the centre's height.
            var rnd = Random.insideUnitSphere * radius.Value;
            rnd.y = 0;
            if (targetTransform.Value != null)
            {
                return targetTransform.Value.position + rnd;
            }
            return targetPosition.Value + rnd;
        }

        public override void OnEnd()
        {
            base.OnEnd();
            waitAfterFail = false;
            waitOnWaypoint = false;
        }

        public override void OnReset()
        {
            base.OnReset();
            // Set the default values.
            arriveDistance = 0.1f;
            targetTransform = null;
            targetPosition = Vector3.zero;            
        }

        IEnumerator WaitAfterFail(float waitTime)
        {
            waitAfterFail = true;
            yield return new WaitForSeconds(waitTime);
            waitAfterFail = false;
        }
    }
}
