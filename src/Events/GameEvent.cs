/*
 * Base class for every event; the constructor records the runtime class name, and EventManager
 * passes it to the behavior tree as the event name.
 */
using UnityEngine;


namespace Events{
	public class GameEvent{
		protected string _eventName = string.Empty;
		public GameEvent()
		{
			// GetType runs on the constructed subclass, so a DeathEvent stores "DeathEvent".
			_eventName = this.GetType().Name;
		}
		public virtual string EventName
		{
			get{return _eventName;}
		}
	}

	/// <summary>
	/// Adds nothing to the base; the stored name of a constructed generic is the CLR form such as
	/// GameEvent`1.
	/// </summary>
	public class GameEvent<T> : GameEvent{
		public GameEvent(){}
	}

}
