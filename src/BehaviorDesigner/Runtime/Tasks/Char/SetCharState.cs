/*
 * Tree action that applies the configured movement state and stance to the Character, and always
 * succeeds.
 */
using System;

using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

using Random = UnityEngine.Random;
using Events;

namespace BehaviorDesigner.Runtime.Tasks.Char
{
    [TaskCategory("Char")]
    public class SetCharState : CharSettings
    {
        public Character.MovementState newMovementState = Character.MovementState.WalkNormal;
        public Character.Stance newStance = Character.Stance.Stand;

        public bool changeMovement = true;
        public bool changeStance = true;
       

        public override void OnStart()
        {
            base.OnStart();
            
        }


        public override TaskStatus OnUpdate()
        {


            // With both flags set, the combined CharStateChange call is used. Otherwise each
            // selected change is applied on its own, and with neither flag set nothing changes.
            if (changeMovement && changeStance)
            {
                Char.CharStateChange(newMovementState, newStance);
                return TaskStatus.Success;
            }
            else
            {
                if (changeMovement)
                {
                    Char.CharStateChangeMovement(newMovementState);
                }

                if (changeStance)
                {
                    Char.CharStateChangeStance(newStance);
                }

            }
            return TaskStatus.Success;

        }
    }
   
}
