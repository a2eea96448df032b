/*
 * Node that waits waitTime seconds in Behave, then starts its first child, and on each update
 * leaves with that child's return code.
 */
using System.Collections;
using UnityEngine;

namespace AI.BehaviorTree
{
	public class Timer : Node
	{
		public float waitTime;

		public override void UpdateNode ()
		{
			PerformLeaveNode (ChildNodes [0].ReturnCode);		
		}

		public override void SetBehavior (bool _set)
		{
			base.SetBehavior (_set);
		}

		public override IEnumerator Behave ()
		{
			float t = 0;
			while (t < waitTime) {
				t += Time.deltaTime;
				yield return null;
			}

			ChildNodes [0].SetBehavior (true);
		}
	}
}
