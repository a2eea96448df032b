/*
 * Event types for AI orders; OrderUpdateEvent reports an order, whether it succeeded, and which
 * AIController sent it.
 */
using UnityEngine;
using AI;

namespace Events.AI{
	public class OrderUpdateEvent : GameEvent{
		
		
		public OrderIndividual order;
		public bool isSucces;
		public AIController ai;
		
		/// <summary>
		/// The sender is stored as ai, so listeners can tell which controller's order changed.
		/// </summary>
		public OrderUpdateEvent(OrderIndividual order,bool isSucces,AIController sender){
			ai = sender;
			this.isSucces = isSucces;
			this.order = order;
		}
	}
	
	
	public class NewOrderRecievedEvent : GameEvent{
		
		OrderIndividual order;
	}

	
}
