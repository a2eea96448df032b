/*
 * Character event types, most with no payload, because EventManager dispatches on the concrete
 * class and the behavior tree receives the class name.
 */
using UnityEngine;



namespace Events.Char{
	public class CharAreaCapturedEvent : GameEvent{}

	public class LeavCaptureAreaEvent : GameEvent{}

	public class EnterCaptureAreaEvent : GameEvent{}
	
	public class DeathEvent : GameEvent{}

	public class HealthChangedEvent : GameEvent{
		
		
		public float actHealth;
		/// <summary>
		/// The constructor leaves delta at zero; a raiser that reports the change must set it.
		/// </summary>
		public float delta;
		/// <summary>
		/// Stays zero unless the raiser sets a direction toward the shooter.
		/// </summary>
		public Vector3 DirToShooter = Vector3.zero; 
		
		public HealthChangedEvent(float actHealth){
			this.actHealth = actHealth;
		}
	}
	

	
	public class RespwanEvent : GameEvent{}

	public class FinishedReload : GameEvent{}

	public class AmmoChangedEvent : GameEvent{}
	
	public class EnemyKilledEvent : GameEvent{

		
		public Character CharKilled;
		public EnemyKilledEvent(Character CharKilled){
			this.CharKilled = CharKilled;
		}
	}
	public class CharInitializedEvent : GameEvent{
		
		public Character Char;

		public CharInitializedEvent(Character c){
			this.Char = c;
		}
	}
	public class CharStateChangedEvent : GameEvent{


		
		/// <summary>
		/// Each event starts from a default-constructed state, which the raiser fills in before
		/// raising.
		/// </summary>
		public Character.CharacterState charState  = new Character.CharacterState();
		public CharStateChangedEvent(){}
	}
}
