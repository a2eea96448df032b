/*
 * Base component giving each AI commander a side and its own event manager.
 */
using UnityEngine;

namespace AI
{
	public class AICommandBase : MonoBehaviour
	{
		public FPS.Side _side;
		public Events.EventManager _eventManger = new Events.EventManager ();
	}
}
