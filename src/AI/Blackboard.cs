/*
 * Abstract blackboard base whose Start calls the overridable Initialize once Unity starts the
 * component.
 */
using UnityEngine;
using AI.BehaviorTree;

namespace AI
{
	public abstract class BlackBoard : MonoBehaviour
	{
		protected virtual void Awake ()
		{
		}

		protected virtual void Start ()
		{
			Initialize ();
		}

		protected virtual void Initialize ()
		{
		}
	}
}
