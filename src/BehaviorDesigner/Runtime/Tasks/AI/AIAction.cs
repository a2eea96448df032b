/*
 * Base for tree actions on an AI: OnAwake caches the AIController from the same GameObject, so
 * subclass overrides must call base.
 */
using System;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using AI;
using Events;

namespace BehaviorDesigner.Runtime.Tasks.AI
{
    public abstract class AIAction : Action
    {
        protected AIController ai;

        public override void OnAwake()
        {
            base.OnAwake();
            ai = gameObject.GetComponent<AIController>();
        }
    }
}
