/*
 * An animator state behaviour that holds a trigger name and, on entering a state, looks up the
 * Character on the animator's root object.
 */
using UnityEngine;

public class SMBPlayWeaponAnim : StateMachineBehaviour
{
	public string _animTriggerName;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter (animator, stateInfo, layerIndex);

		Character _char = animator.transform.root.GetComponent<Character> ();
		if (_char) {
		}

	}

}
