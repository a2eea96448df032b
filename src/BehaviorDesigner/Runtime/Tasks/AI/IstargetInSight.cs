/*
 * Tree conditional that succeeds when the AI's active target is flagged isInSight, and fails when
 * there is no active target.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using AI;



namespace BehaviorDesigner.Runtime.Tasks.AI
{
    [TaskCategory("AI")]
    public class IstargetInSight : AIConditional
    {
        /// <summary>
        /// Declared with the same name as the inherited field, so this class reads its own copy.
        /// </summary>
        protected AIController ai;

        public override void OnAwake()
        {
            base.OnAwake();
            // Hides the base ai field with its own lookup of the same component.
            ai = gameObject.GetComponent<global::AI.AIController>();
        }

        public override TaskStatus OnUpdate()
        {
            if (ai._targetAct != null && ai._targetAct.isInSight)
            {
                return TaskStatus.Success;
            }
            return TaskStatus.Failure;
        }
    }
}
