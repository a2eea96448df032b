/*
 * Routes GameEvent objects to listeners by the event's exact runtime type, and passes each
 * delivered event's name to an optional behavior tree. AddListener wraps a typed delegate in an
 * untyped one that casts back. The wrapper is stored in a per-type multicast chain and in a lookup
 * keyed by the caller's delegate, so RemoveListener can unhook the same wrapper. Raise looks up
 * the chain for e.GetType(), so a listener registered for a base type does not receive subclass
 * events.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using Events;
using Events.Char;
using Events.Char.Player;
using Events.Char.AI;
using Events.AI;
using Events.Game;
using Events.General;

namespace Events
{
public class EventManager {


	public BehaviorTree _behaviorTree;

	
	/// <summary>
	/// Public signature callers register with; the private untyped form below is what the chains
	/// actually hold.
	/// </summary>
	public delegate void EventDelegate<T>(T e) where T : GameEvent;
	private delegate void EventDelegate(GameEvent e);
	
	private Dictionary<System.Type, EventDelegate> delegates = new Dictionary<System.Type, EventDelegate>();
	/// <summary>
	/// Delegates with the same target and method compare equal, so a new delegate for the same
	/// handler still finds the stored wrapper.
	/// </summary>
	private Dictionary<System.Delegate, EventDelegate> delegateLookup = new Dictionary<System.Delegate, EventDelegate>();
	

	public void InitBehaviorTree(BehaviorTree tree)
	{
		_behaviorTree = tree;
	}

	public void AddListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		// Early-out if we've already registered this delegate
		if (delegateLookup.ContainsKey(del))
			return;
		
		// Create a new non-generic delegate which calls our generic one.
		// This is the delegate we actually invoke.
		EventDelegate internalDelegate = (e) => del((T)e);
		delegateLookup[del] = internalDelegate;
		
		EventDelegate tempDel;
		if (delegates.TryGetValue(typeof(T), out tempDel))
		{
			// Delegates are immutable, so += builds a new chain that has to be written back into
			// the dictionary.
			delegates[typeof(T)] = tempDel += internalDelegate;
		}
		else
		{
			delegates[typeof(T)] = internalDelegate;
		}
	}
	
	public void RemoveListener<T>(EventDelegate<T> del) where T : GameEvent
	{
		EventDelegate internalDelegate;
		if (delegateLookup.TryGetValue(del, out internalDelegate))
		{
			EventDelegate tempDel;
			if (delegates.TryGetValue(typeof(T), out tempDel))
			{
				tempDel -= internalDelegate;
				// Removing the last wrapper leaves null, so the type's entry is dropped and Raise
				// then finds nothing for that type.
				if (tempDel == null)
				{
					delegates.Remove(typeof(T));
				}
				else
				{
					delegates[typeof(T)] = tempDel;
				}
			}
			
			// The lookup entry goes even when no chain existed for the type, so the handler can be
			// added again later.
			delegateLookup.Remove(del);
		}
	}
	
	public void Raise(GameEvent e)
	{
		EventDelegate del;
		if (delegates.TryGetValue(e.GetType(), out del))
		{
			del.Invoke(e);
		
			// This sits inside the lookup hit, so the tree only hears events whose type has at
			// least one registered listener.
			if(_behaviorTree != null)
			{
				_behaviorTree.SendEvent(e.EventName);
			}
		}
	}
}}
