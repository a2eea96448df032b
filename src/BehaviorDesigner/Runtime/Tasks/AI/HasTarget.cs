/*
 * Tree conditional that succeeds while the AI has an active target whose transform still exists; a
 * destroyed transform compares equal to null.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;
using AI;

namespace BehaviorDesigner.Runtime.Tasks.AI
{
    [TaskCategory("AI")]
    public class HasTarget : AIConditional
    {

        public override TaskStatus OnUpdate()
        {
            if (ai._targetAct != null && ai._targetAct.transform != null)
            {
                return TaskStatus.Success;
            }
                
                return TaskStatus.Failure;
        }
    }
}
