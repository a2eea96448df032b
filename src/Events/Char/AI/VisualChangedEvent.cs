/*
 * Event carrying one sighted flag, delivered by its exact type like any GameEvent.
 */
using UnityEngine;
using Events;

namespace Events.Char.AI{
	public class VisualChangedEvent : GameEvent{
		public bool sighted;
	}
}
