/*
 * Leaf that, on entry, subscribes to every member's OrderUpdateEvent, resets its finished count
 * and writes TestTr's position into the leader's data for the active order.
 */
using UnityEngine;
using AI;
using Events.AI;

namespace AI.BehaviorTree
{
	public class AIGroupWaitForEnemy : AIGroupleaderLeaf
	{
		public Transform TestTr;
		private Vector3 targetPos;
		private int odrderFinishedCount;

		protected override void OnEnable ()
		{
			base.OnEnable ();
		}
	
		public void Addlistener ()
		{
			foreach (AIController member in leader._group._memberList) {
				member._eventMgr.AddListener<OrderUpdateEvent> (OnAiOrderCompleted);
			}
		}
	
		public override void OnEnter ()
		{
			base.OnEnter ();
			Addlistener ();

			odrderFinishedCount = 0;
			targetPos = leader.GetOrderData (leader._orderAct)._targetPos = TestTr.position;
		}
	
		/// <summary>
		/// Counts members whose order completed or failed; returns true only when that equals the
		/// member count, so an empty group yields true.
		/// </summary>
		bool CheckIfAllOrdersCompleted ()
		{
			int orderCompleted = 0;
		
			foreach (AIController member in leader._group._memberList) {
				if (member.Brain.orderStatus._isOrderCompleted || member.Brain.orderStatus._isOrderFailed) {
					orderCompleted++;
				}
			}
		
			if (orderCompleted == leader._group._memberList.Count) {
				return true;
			}
		
			return false;		
		}
	
		public void OnAiOrderCompleted (OrderUpdateEvent e)
		{
			
		}


	}
}
