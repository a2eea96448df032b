/*
 * Payload-free event that listeners receive when raised through EventManager.
 */
using UnityEngine;

namespace Events.General{
	public class SettingsChangedEvent : GameEvent{}
}
