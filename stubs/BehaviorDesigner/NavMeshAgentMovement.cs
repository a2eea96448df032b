// Stand-in for Behavior Designer Movement's NavMeshAgentMovement: the base of tasks that walk the NavMeshAgent of the tree's GameObject.
using System;
using UnityEngine;

namespace BehaviorDesigner.Runtime.Tasks.Movement
{
    [Serializable]
    public abstract class NavMeshAgentMovement : Action
    {
        [NonSerialized] protected NavMeshAgent navMeshAgent;

        public override void OnAwake()
        {
            navMeshAgent = gameObject.GetComponent<NavMeshAgent>();
        }

        // The agent stops walking when the movement task ends.
        public override void OnEnd()
        {
            if (navMeshAgent.enabled)
                navMeshAgent.Stop();
        }
    }
}
