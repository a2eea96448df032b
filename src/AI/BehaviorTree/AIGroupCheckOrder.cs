/*
 * Leaf that decides at once on entry: Success when the leader's active group order equals
 * orderToCheck, Failure otherwise.
 */
using UnityEngine;
using AI;
using Events.AI;

namespace AI.BehaviorTree
{
	public class AIGroupCheckOrder : AIGroupleaderLeaf
	{
		public OrderGroup orderToCheck;
    
		public override void OnEnter ()
		{
			base.OnEnter ();
       
			if (leader._orderAct == orderToCheck) {
				PerformLeaveNode (BH_ReturnCode.Success);
			} else {
				PerformLeaveNode (BH_ReturnCode.Failure);
			}
		}
	}
}
