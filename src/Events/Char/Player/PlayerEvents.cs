/*
 * Player event types: PlayerInitEvent hands listeners the initialized PlayerController, and
 * AimingChangedEvent carries the new aiming flag.
 */
using UnityEngine;
using Events;
using Player;

namespace Events.Char.Player{
	public class PlayerLogedInEvent : GameEvent{}

	public class PlayerInitEvent : GameEvent{
		
		public PlayerController player;
		public PlayerInitEvent(PlayerController p){
			player = p;
		}
	}

	
	public class AimingChangedEvent : GameEvent{
		
		public bool isAiming;
		
		public AimingChangedEvent(bool isAiming){
			this.isAiming = isAiming;
		}
	}
}
