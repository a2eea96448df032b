/*
 * Per-soldier blackboard holding order state, position and direction slots, and a priority kept
 * within 0..1. While enabled, a coroutine adds updateTime to the time since last contact every
 * updateTime seconds and lowers priority by 5% of that time; a sighting resets the time to 0.
 * SetOrder clears the status flags and raises NewOrderRecievedEvent. An OrderUpdateEvent marks
 * success or failure and sets the order back to NONE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Assertions;

namespace AI
{
	public class BlackBoardIndividual : BlackBoard
	{		
		//timers
		public float updateTime = 1f;
		public float _timeFromLastContact = 100f;
		//values
		public float _PriorityValue;
		public int Count_FriendlyNear;
		public Dictionary<Positions, Vector3> posDict = new Dictionary<Positions, Vector3> ();
		public Dictionary<Directions, Vector3> dirDict = new Dictionary<Directions, Vector3> ();
		
		public OrderStatus orderStatus = new OrderStatus ();

		[System.Serializable]
		public class OrderStatus
		{
			public bool _isOrderCompleted;
			public bool _isOrderFailed;
			public bool _isOrderRunning = true;
		}

		//scripts or script components
		public OrderIndividual _orderAct;	
		public AIGroupLeader myLeader;
		private AIController ai;
		public CaptureArea lastCapturedArea;

		private Events.AI.NewOrderRecievedEvent newOrderRecievedEvent = new Events.AI.NewOrderRecievedEvent ();

		protected override void Awake ()
		{
			// OnEnable uses ai, so an AIController must sit on the same object; Awake runs before
			// OnEnable.
			ai = GetComponent<AIController> ();
		
			InitializeDictionarys ();

			_PriorityValue = 0f;
			_orderAct = OrderIndividual.NONE;
		}

		void OnEnable ()
		{
			StartCoroutine (UpdateBrain ());
			ai._eventMgr.AddListener<Events.Char.AI.VisualChangedEvent> (OnVisualChangedEvent);
			ai._eventMgr.AddListener<Events.AI.OrderUpdateEvent> (OnOrderUpdateStatus);
		}

		void OnDisable ()
		{
			StopAllCoroutines ();
			ai._eventMgr.RemoveListener<Events.Char.AI.VisualChangedEvent> (OnVisualChangedEvent);
			ai._eventMgr.RemoveListener<Events.AI.OrderUpdateEvent> (OnOrderUpdateStatus);
		}
		
		/// <summary>
		/// Every enum value gets a zero vector, so indexing by any defined value finds its key.
		/// </summary>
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
		
		/// <summary>
		/// Clamps the result to 0..1: 0.9 + 0.3 gives 1, and 0.1 - 0.5 gives 0.
		/// </summary>
		public void AdjustPriority (float adj)
		{
			_PriorityValue += adj;

			if (_PriorityValue >= 1) {
				_PriorityValue = 1;
			}

			if (_PriorityValue <= 0) {
				_PriorityValue = 0;
			}
		}

		public void SetOrder (OrderIndividual order)
		{
			Debug.Log (order);
			
			_orderAct = order;
			orderStatus._isOrderRunning = true;
			orderStatus._isOrderCompleted = false;
			orderStatus._isOrderFailed = false;


			ai._eventMgr.Raise (newOrderRecievedEvent);
		}

		IEnumerator UpdateBrain ()
		{
			while (true) {
				yield return new WaitForSeconds (updateTime);
				
				_timeFromLastContact += updateTime;
				// Example with updateTime 1 after a sighting at priority 1: the first tick brings
				// the time to 1 and priority to 0.95, and the next brings 2 and 0.85. From the
				// starting 100, one tick removes 5.05, which clamps to 0.
				AdjustPriority (-_timeFromLastContact * 0.05f);
			}
		}

		protected virtual void OnVisualChangedEvent (Events.Char.AI.VisualChangedEvent e)
		{
			if (e.sighted) {
				_timeFromLastContact = 0;
			}
		}
		
		protected virtual void OnOrderUpdateStatus (Events.AI.OrderUpdateEvent e)
		{
			if (e.isSucces) {
				orderStatus._isOrderCompleted = true;
				orderStatus._isOrderRunning = false;
			} else if (e.isSucces == false) { 
				orderStatus._isOrderFailed = true;
				orderStatus._isOrderCompleted = false;
				orderStatus._isOrderRunning = false;
			}

			_orderAct = OrderIndividual.NONE;
		}
	}
}
