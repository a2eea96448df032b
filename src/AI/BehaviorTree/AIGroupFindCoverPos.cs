/*
 * Leaf that, on entry, writes TestTr's position as the active order's target, subscribes to every
 * member's OrderUpdateEvent and gives each member the CoverDirection order. Each received event
 * counts as one finished order. When the count reaches the member count, the node leaves with
 * Success. OnLeave removes the listeners.
 */
using UnityEngine;
using AI;
using Events.AI;

namespace AI.BehaviorTree
{
	public class AIGroupFindCoverPos : AIGroupleaderLeaf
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
				// Removed again in OnLeave, so no event reaches the node once it has left.
				member._eventMgr.AddListener<OrderUpdateEvent> (OnAiOrderCompleted);
			}
		}

		public override void OnLeave ()
		{
			base.OnLeave ();
			foreach (AIController member in leader._group._memberList) {
				member._eventMgr.RemoveListener<OrderUpdateEvent> (OnAiOrderCompleted);
			}
		}
	
		public override void OnEnter ()
		{
			base.OnEnter ();
			Addlistener ();

			// The count is reset before the orders go out, so events from an earlier entry don't
			// carry over.
			odrderFinishedCount = 0;
			targetPos = leader.GetOrderData (leader._orderAct)._targetPos = TestTr.position;
			
			foreach (AIController member in leader._group._memberList) {
				FindCoverPos (member);
			}
		}
	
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
	
	
		public void FindCoverPos (AIController ai)
		{
			ai.Brain.SetOrder (OrderIndividual.CoverDirection);
		}
	
		/// <summary>
		/// Successes and failures both count, and a member reporting twice counts twice; with 3
		/// members, any 3 events end the node.
		/// </summary>
		public void OnAiOrderCompleted (OrderUpdateEvent e)
		{
			odrderFinishedCount++;
			if (odrderFinishedCount >= leader._group._memberList.Count) {
				PerformLeaveNode (BH_ReturnCode.Success);
			}
		}
	}
}
