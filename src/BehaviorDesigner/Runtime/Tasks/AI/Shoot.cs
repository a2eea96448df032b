/*
 * Tree action that stops movement, then on every update turns the AI toward its active target and
 * calls ActionAttack on each update spent within 0.4 degrees of it. It always reports Running, so
 * it ends only when the tree interrupts it.
 */
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

using UnityEngine;

using AI;
using Events;

namespace BehaviorDesigner.Runtime.Tasks.AI
{
    [TaskCategory("AI")]
    public class Shoot : AIAction
    {
        bool rotatedOnTarget;
        public override void OnAwake()
        {
            base.OnAwake();

        }


        public override void OnStart()
        {
            base.OnStart();

            rotatedOnTarget = false;
            ai.MovementStop();
        }

        public override TaskStatus OnUpdate()
        {
      
            // Requires ai._targetAct to be set before this task runs.
            ai.RotateToTarget(ai._targetAct.transform, ai.ActionAttack);
            return TaskStatus.Running;
        }

      
    }
}
