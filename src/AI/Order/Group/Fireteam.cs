/*
 * Per-order group data (target position, direction and combat mode), plus Group, a serializable
 * member list that ignores duplicate adds and removals of absent members.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AI;
using AI.BehaviorTree;
using AI.Order.Group;

namespace AI.Order.Group
{
	public class Data
	{
		public Vector3 _targetPos = Vector3.zero;
		public Vector3 _targetDir = Vector3.zero;
		public CombatMode combatMode = CombatMode.Normal;
	}
}

namespace AI
{
	[Serializable]
	public class Group
	{
		public List<AIController> _memberList = new List<AIController> ();
	
		public void AddMember (AIController ai)
		{
			// Adding the same controller twice leaves one entry.
			if (!_memberList.Contains (ai)) {
				_memberList.Add (ai);
			}
		}

		public void RemoveMember (AIController ai)
		{
			if (_memberList.Contains (ai)) {
				_memberList.Remove (ai);
			}
		}

		public void ClearAllMember ()
		{
			_memberList.Clear ();
		}

		public int GetMemberCount ()
		{
			return _memberList.Count;
		}
	}
}
