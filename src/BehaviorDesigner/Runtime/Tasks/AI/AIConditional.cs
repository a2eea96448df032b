using BehaviorDesigner.Runtime.Tasks;
using AI;

namespace BehaviorDesigner.Runtime.Tasks.AI
{
    public abstract class AIConditional : Conditional
    {
        protected  AIController fj;

        public override void OnAwake()
        {
            base.OnAwake();
            fj = gameObject.GetComponent<AIController>();
        }
    }
}
