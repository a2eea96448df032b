/*
 * Game-level event types: a captured area, a change of game status with an optional winner, and a
 * killed character.
 */
using UnityEngine;
using FPS;

namespace Events.Game{
	public class AreaCapturedEvent : GameEvent{
		public CaptureArea ca;
		public AreaCapturedEvent(CaptureArea ca){
			this.ca = ca;
		}
	}

	public class GameStatusChanged : GameEvent{

		public GameStatus _actStatus;
		public Side _lastWinner;

		/// <summary>
		/// With this constructor _lastWinner keeps the default value of Side.
		/// </summary>
		public GameStatusChanged(GameStatus newSatus){
			_actStatus = newSatus;
		}
		public GameStatusChanged(GameStatus newSatus,Side newWinner){
			_actStatus = newSatus;
			_lastWinner = newWinner;
		}
	}

	public class CharKilledEvent : GameEvent{
		
		
		public Character Char;
		public CharKilledEvent(Character c){
			this.Char = c;
		}
	}
	
}
