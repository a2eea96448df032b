/*
 * Commander holding a list of group leaders; AssignOrder sets one leader's active group order and
 * ignores a null leader.
 */
using UnityEngine;
using System.Collections.Generic;

namespace AI
{
	public class AIGenearal : AICommandBase
	{
		public List<AIGroupLeader> _groupList = new List<AIGroupLeader> ();

		public void AssignOrder (AIGroupLeader to, OrderGroup order)
		{
			if (to != null) {
				to._orderAct = order;
			}
		}
	}
}
