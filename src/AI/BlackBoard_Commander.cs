/*
 * Commander blackboard that fills its position and direction slots with a zero vector for every
 * enum value.
 */
using UnityEngine;
using System.Collections.Generic;
using AI.BehaviorTree;

namespace AI
{
	public class BlackBoard_Commander : BlackBoard
	{
		public int Count_FriendlyNear;

		public Dictionary<Positions, Vector3> posDict = new Dictionary<Positions, Vector3> ();
		public Dictionary<Directions, Vector3> dirDict = new Dictionary<Directions, Vector3> ();

		private AIController ai;

		/// <summary>
		/// Filled in Awake rather than in Initialize, so the slots exist before any Start runs.
		/// </summary>
		void Awake ()
		{
			InitializeDictionarys ();
		}
		
		void InitializeDictionarys ()
		{
			System.Array pos = System.Enum.GetValues (typeof(Positions));
			foreach (Positions p in pos) {
				posDict.Add (p, Vector3.zero);
			}
			
			System.Array dirs = System.Enum.GetValues (typeof(Directions));
			foreach (Directions d in dirs) {
				dirDict.Add (d, Vector3.zero);
			}
		}

		protected override void Initialize ()
		{
			base.Initialize ();
		}

		virtual protected void FindFleePosition ()
		{

		}

		virtual protected void FindCoverPosition ()
		{

		}

		
	}
}
