/*
 * Base for tree actions that change a Character, caching the component from the same GameObject in
 * OnAwake.
 */
using System;

using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime.Tasks.Char
{
	public abstract class CharSettings : Action
	{
		protected Character Char;
		public override void OnAwake()
		{
			base.OnAwake();
			Char = gameObject.GetComponent<Character>();
        }
	}
}
