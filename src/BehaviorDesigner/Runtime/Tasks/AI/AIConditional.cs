/*
 * Conditional counterpart of AIAction, caching the same GameObject's AIController in OnAwake for
 * its subclasses.
 */
using BehaviorDesigner.Runtime.Tasks;
using AI;

namespace BehaviorDesigner.Runtime.Tasks.AI
{
    public abstract class AIConditional : Conditional
    {
        protected  AIController ai;

        public override void OnAwake()
        {
            base.OnAwake();
            ai = gameObject.GetComponent<AIController>();
        }
    }
}
