/*
 * Group-leader component that creates one shared data entry per group order in Awake and collects
 * members into its group in Start. Behavior-tree leaves write the target position through
 * GetOrderData(_orderAct), and IsGroupOnTarget reads it back. Because the dictionary is filled in
 * Awake, GetOrderData already works for any defined order when Start runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using AI.Order.Group;
using AI.BehaviorTree;

namespace AI
{
	public class AIGroupLeader :AICommandBase
	{
		[Serializable]
		public class Test
		{}

		public OrderGroup _orderAct;

		public OrderGroup _orderLast;

		public Group _group;

		public Dictionary<OrderGroup, Order.Group.Data> orderDict = new Dictionary<OrderGroup, Order.Group.Data> ();

		public OperationArea _opArea;

		void Awake ()
		{
			InitOrderDict ();
		}
		

		void Start ()
		{
			//Iterate over scene and add all AIs
			var members = GameObject.FindObjectsOfType<AIController> ();
			// Every AIController in the scene joins, whatever its side; AddMember skips
			// duplicates.
			foreach (AIController member in members) {
					_group.AddMember (member);
			}

		}

		void InitOrderDict ()
		{
			foreach (var e in Enum.GetValues(typeof(OrderGroup))) {
				orderDict.Add ((OrderGroup)e, new Order.Group.Data ());
			}
		}
		
		public void SetOrder (OrderGroup order)
		{
			_orderAct = order;
		}

		public Order.Group.Data GetOrderData (OrderGroup order)
		{
			return orderDict [order];
		}

		/// <summary>
		/// Example: with 6 members and maxMemberNotInRange 1, this returns true once 5 members are
		/// in range; with the default of 0, an empty group counts as on target.
		/// </summary>
		public bool IsGroupOnTarget (float minDistToTarget, int maxMemberNotInRange = 0)
		{	
			int memberInRangeCount = 0;
			
			foreach (AIController member in _group._memberList) {
				if (Helper.InRangeCheck (member.transform.position, GetOrderData (_orderAct)._targetPos, minDistToTarget)) {
					memberInRangeCount++;
				}
			}
	
			bool result;
			if (memberInRangeCount >= _group._memberList.Count - maxMemberNotInRange) {
				result = true;
			} else {
				result = false;
			}

			return result;
		}
		
		
	}
}
