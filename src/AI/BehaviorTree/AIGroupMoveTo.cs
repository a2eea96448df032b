/*
 * Leaf that moves the whole group toward TestTr. On entry it stores that position as the active
 * order's target and sends each member to a random spot near it. It then starts MoveTactical,
 * which stops one member and resumes the next in turn. Behave checks once a second whether every
 * member is within 5 units of the target and ends its loop then.
 */
using UnityEngine;
using System.Collections;
using AI;
using Events.AI;

namespace AI.BehaviorTree
{
	public class AIGroupMoveTo : AIGroupleaderLeaf
	{
	
		public Transform TestTr;
		private int indexMover;
		private int lastIndexMover;
		private Vector3 targetPos;
	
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
		
			// Starting at -1 makes the first StartMoveTactical call pick member 0.
			indexMover = -1;
			lastIndexMover = 0;
			targetPos = leader.GetOrderData (leader._orderAct)._targetPos = TestTr.position;

			MoveAll ();
			StartCoroutine (MoveTactical ());
		}
	
		public override System.Collections.IEnumerator Behave ()
		{
			yield return null;
			bool isGroupOnTarget = false;
			
			while (!isGroupOnTarget) {
				yield return new WaitForSeconds (1f);
				isGroupOnTarget = leader.IsGroupOnTarget (5f);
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

		/// <summary>
		/// Advances indexMover round-robin (with 3 members: 0, 1, 2, 0), plans a NavMesh path from
		/// the previous mover to the target, and orders the current mover to the point 10 units
		/// along that path.
		/// </summary>
		void StartMoveTactical (Vector3 pos, float dist)
		{
			indexMover++;
			if (indexMover > leader._group._memberList.Count - 1) {
				indexMover = 0;
			}
			AIController member = leader._group._memberList [indexMover];
			NavMeshPath path = new NavMeshPath ();
			NavMesh.CalculatePath (leader._group._memberList [lastIndexMover].transform.position, targetPos, -1, path);
			Vector3 target = GetPointOnPath (10, path);
			AssignMoveOrder (target);
			Vector3 offset = new Vector3 (0, 1, 0);
			Debug.DrawLine (member.transform.position + offset, target + offset, Color.yellow, 3f);

			lastIndexMover = indexMover;
		}
	
	
		void MoveAll ()
		{
		
			foreach (AIController member in leader._group._memberList) {
			
				// The random offset is flattened to the ground plane and lies within 3 units of
				// TestTr, so members spread around the point.
				Vector3 move = Random.insideUnitSphere * 3;
				move.y = 0;
				member.Brain.posDict [Positions.MoveTo] = TestTr.position + move;
				member.Brain.SetOrder (OrderIndividual.MoveTo);
			}
		}
	
	
		public void OnAiOrderCompleted (OrderUpdateEvent e)
		{
			
		}
	
	
	  
		public void AssignMoveOrder (Vector3 target)
		{
			leader._group._memberList [indexMover].Brain.posDict [Positions.MoveTo] = target;
			leader._group._memberList [indexMover].Brain.SetOrder (OrderIndividual.MoveTo);
		}
	
	
		/// <summary>
		/// Walks the corners, summing segment lengths. When the total passes distance, it steps
		/// back along that segment by the overshoot. Example: corners at 0, 6 and 16 on a line with
		/// distance 10 give 16 - (16 - 10) = 10. A path shorter than distance returns its last
		/// corner.
		/// </summary>
		public Vector3 GetPointOnPath (float distance, NavMeshPath path)
		{
			Vector3 lastPos = path.corners [0];
			float totDistance = 0;
		
			if (path.corners.Length == 0) {
				return path.corners [0];
			}
		
			for (int index = 1; index < path.corners.Length; index++) {
				Vector3 currentPosition = path.corners [index];
				totDistance += Vector3.Distance (lastPos, currentPosition);
			
				if (totDistance > distance) {
					Vector3 dir = (currentPosition - lastPos).normalized;
					Vector3 realPos = currentPosition - (dir * (totDistance - distance));
					return realPos;
				}
			
				lastPos = currentPosition;
			}
		
			return lastPos;
		}
	
	  

		/// <summary>
		/// Loops without end: stops the previously handled member, waits 1 s, resumes the current
		/// one, then waits 2.5 s before advancing. On the first pass both indices are 0, so member
		/// 0 is stopped and then resumed.
		/// </summary>
		IEnumerator MoveTactical ()
		{
			int index = 0;
			int indexLast = 0;
		
			while (true) {
			
				AIController currentMember = leader._group._memberList [index];
				AIController lastMember = leader._group._memberList [indexLast];
			
				lastMember.MovementStop ();
				yield return new WaitForSeconds (1f);
				currentMember.MovementResume ();
				indexLast = index;
				index++;
				if (index > leader._group._memberList.Count - 1) {
					index = 0;
				}
				yield return new WaitForSeconds (2.5f);
			}
		
		}
	
	}
}
