/*
 * Vision sense that, every detectionRate seconds, picks one random aim offset and checks each
 * living potential target of the owning AI. A target counts as seen when the ray toward it lies
 * within FieldOfView degrees of the root's forward and the first collider hit belongs to a
 * character of another side. A seen target is dropped once TargetData reports its miss limit
 * reached, and VisualChangedEvent is raised when sight is gained or lost.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace AI
{
	public class Perspective : Sense
	{
		#region field

		public int FieldOfView = 45; //ViewAngle
		public int ViewDistance = 300;


		public Vector3 offset = new Vector3 (0, 1f, 0);

		Transform playerTrans;
		Transform myTransform;
		Transform rootTr;
	
		Vector3 rayDirection;
		Vector3 extraRayDirection1;
		Vector3 extraRayDirection2;

		Vector3 visiblePoint = Vector3.zero;
		float angle;
	
		public bool isTargetInSight;
		public List<TargetData> targetsSpotted;
		private Vector3 tempOffset = Vector3.zero;
		private int missedCount;
		private int maxMissCount = 5;
		private Events.Char.AI.VisualChangedEvent _eventVisualChanged = new Events.Char.AI.VisualChangedEvent ();
		#endregion
		
		/// <summary>
		/// Holds the FieldOfView captured in Initialize, so SetDefaultFieldOfView can restore it
		/// after changes.
		/// </summary>
		public int DefFieldOfView { get; private set; }

		#region inits

		protected override void Initialize ()
		{
			targetsSpotted = new List<TargetData> ();
			isTargetInSight = false;
			DefFieldOfView = FieldOfView;
			myTransform = this.transform;
			rootTr = myTransform.root;
		}

		public void SetDefaultFieldOfView ()
		{
			FieldOfView = DefFieldOfView;
		}

		#endregion

		#region methods

		public override IEnumerator Do ()
		{
			while(true)
			{
				// Spans ±0.25 sideways and 0.15 to 1.8 upward, so successive scans aim at
				// different points on a target.
				offset = new Vector3 (Random.Range(-0.25f,+ 0.25f), Random.Range (0.15f, 1.8f), 0f);
				
			     for(int i = 0; i<ai._targetPotList.Count;i++)
				{
					TargetData t = ai._targetPotList[i];
					
					if(t != null && t._char.isAlive)
					{
						PerformVisual(t,offset);
					}	
				}
			
				yield return new WaitForSeconds (detectionRate);
			}
		}

		void PerformVisual (TargetData tdata, Vector3 offset)
		{	
			if (tdata.transform == null) {
				Debug.Log("AI_TRY_TO_LOOK_AT_NULL_TRANSFROM");
				return;
			}

			if (!tdata._char.isAlive) {
				OnLostSight (tdata);
				return;
			}

			if(tdata == null)
			{
				Debug.Log("NO_TARGETDATA_FOUND");
			}

			// A target hit on an earlier scan is aimed at with its saved offset instead of this
			// scan's random one.
			if (tdata.tryLastOffset) {
				tempOffset = tdata.lastOffset;
			} else {
				tempOffset = offset;
			}
			
			rayDirection = (tdata.transform.position - myTransform.position) + tempOffset;

			// Measured against the root's forward; Vector3.Angle is unsigned, so FieldOfView 45
			// accepts rays up to 45° to either side.
			angle = Vector3.Angle (rayDirection, rootTr.forward);
			
			//determine the visibility
			if (angle < FieldOfView) //
			{
				RaycastHit hit;
				
				if (Physics.Raycast (myTransform.position, rayDirection, out hit, ViewDistance)) { //
					// Any enemy-side character hit counts as seeing this target. Friendlies,
					// non-characters and nothing within ViewDistance count as misses.
					Character character = hit.collider.transform.root.GetComponent<Character> ();
					//if raycast hits Friendly No visual needed
					if(character != null && character._mySide != ai._mySide && tdata._char.isAlive)
					{
						OnVisibleHit (hit, tdata);
					}
					else
					{
						OnVisibleMiss (tdata);
					}
				} else {
					OnVisibleMiss (tdata);
				}
			} else //not in FOV
			{ 
				// Outside the view cone, a miss is recorded only for a target already in sight.
				if (tdata.isInSight) {
					OnVisibleMiss (tdata);
				}
			}
			
			if (bDebug) {
				DrawLineToTarget (tdata.transform);
			}
			
		}
		
		/// <summary>
		/// Resets misses and stores the hit point. The first hit after a miss saves the current
		/// scan offset so later scans aim at the same spot. The sighted event is raised only on the
		/// change from unseen to seen.
		/// </summary>
		void OnVisibleHit (RaycastHit hit, TargetData tdata)
		{
			bool wasInSight = tdata.isInSight;
			
			tdata.isInSight = true;
			tdata.missedCount = 0;
			
			//store this for later use
			tdata.visiblePoint = hit.point;
			
			if (!tdata.tryLastOffset) {
				tdata.tryLastOffset = true;
				tdata.lastOffset = offset;
			}
			
			tdata.lastContactPoint = hit.point;
			
			if (tdata.isInSight != wasInSight) {
				_eventVisualChanged.sighted = true;
				ai._eventMgr.Raise (_eventVisualChanged); //won't be raised if value is the same
			}
		}

		
		/// <summary>
		/// Ignored for unseen targets. Each miss drops the saved offset so the next scan tries a
		/// fresh one, and adds one to missedCount.
		/// </summary>
		void OnVisibleMiss (TargetData tdata)
		{
			if (!tdata.isInSight) 
			{
				return;
			}
			
			tdata.tryLastOffset = false;
			tdata.missedCount++;

			if (tdata.missedCount != 0 && tdata.IsMaxMissCountReached ()) {
				OnLostSight (tdata);
			}
		}

		void OnLostSight (TargetData tdata)
		{
			tdata.missedCount = 0;
			tdata.isInSight = false;
			tdata.visiblePoint = Vector3.zero;
			
			_eventVisualChanged.sighted = false;
			ai._eventMgr.Raise (_eventVisualChanged);
		}

		void DrawLineToTarget (Transform target)
		{
			if (angle < FieldOfView) {
				Debug.DrawLine (myTransform.position, target.position + tempOffset, Color.red, 0.5f);
			}
		}

		void OnDrawGizmos ()
		{
			if (bDebug && myTransform != null) {
				// Example: FieldOfView 45 and ViewDistance 300 put each side point 300 × tan 45° =
				// 300 units across from the forward point.
				Vector3 frontRayPoint = base.transform.position + (rootTr.forward * ViewDistance);
				
				//Approximate perspective visualization
				Vector3 leftRayPoint = frontRayPoint;
				// Mathf.Deg2Rad turns degrees into radians; the side lines mark the view half-angle
				// at ViewDistance.
				leftRayPoint += (rootTr.TransformDirection (-Vector3.right) * ViewDistance * Mathf.Tan (FieldOfView * Mathf.Deg2Rad));
				
				Vector3 rightRayPoint = frontRayPoint;
				rightRayPoint += (rootTr.TransformDirection (Vector3.right) * ViewDistance * Mathf.Tan (FieldOfView * Mathf.Deg2Rad));
				
				Debug.DrawLine (myTransform.position, frontRayPoint, Color.green);
				Debug.DrawLine (myTransform.position, leftRayPoint, Color.green);
				Debug.DrawLine (myTransform.position, rightRayPoint, Color.green);
			}
		}
		#endregion
		#region get|set
		
		public Vector3 VisiblePoint {
			get { return visiblePoint; }
		}

		#endregion

	}
}
