/*
 * Base leaf that finds the AIGroupLeader on its hierarchy's root object in Awake.
 */
using UnityEngine;

namespace AI.BehaviorTree
{
	public class AIGroupleaderLeaf : Leaf
	{
		protected AIGroupLeader leader;

		protected override void Awake ()
		{
			base.Awake ();
			leader = transform.root.GetComponent<AIGroupLeader> ();
		}
	}
}
