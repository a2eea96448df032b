/*
 * Leader blackboard whose Initialize, called from the base Start, fills the position and direction
 * slots with a zero vector for every enum value.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace AI
{
	public class BlackBoardLeader : BlackBoard
	{
		public Dictionary<Positions, Vector3> posDict = new Dictionary<Positions, Vector3> ();
		public Dictionary<Directions, Vector3> dirDict = new Dictionary<Directions, Vector3> ();


		
		protected override void Awake ()
		{
			base.Awake ();
		}

		protected override void Initialize ()
		{
			base.Initialize ();
			InitializeDictionarys ();
		}

		/// <summary>
		/// Dictionary.Add throws on an existing key, so this must run only once per instance.
		/// </summary>
		void InitializeDictionarys ()
		{
			System.Array pos = Enum.GetValues (typeof(Positions));
			foreach (Positions p in pos) {
				posDict.Add (p, Vector3.zero);
			}

			System.Array dirs = Enum.GetValues (typeof(Directions));
			foreach (Directions d in dirs) {
				dirDict.Add (d, Vector3.zero);
			}
		}
	}
}
