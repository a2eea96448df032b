/*
 * An animator state behaviour that parents the weapon holder to the Recoil component's weaponPos
 * both on entering a state and on leaving it.
 */
using UnityEngine;
using System.Collections;
using RootMotion.FinalIK.Demos;

public class SMBParentWeaponToHand : StateMachineBehaviour
{
	private Recoil recoil;

	public override void OnStateEnter (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter (animator, stateInfo, layerIndex);

		recoil = animator.transform.root.GetComponent<Recoil> ();
		if (recoil) {
			// A StateMachineBehaviour can't run coroutines itself, so this one is hosted on the
			// root's Recoil component.
			recoil.StartCoroutine (DoOnAnimationEnd (animator, layerIndex));
		}
	}

	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateExit (animator, stateInfo, layerIndex);

		if (recoil) {
			recoil.SetWeaponHolderParent (recoil.weaponPos);
		}
	}

	private IEnumerator DoOnAnimationEnd (Animator anim, int layer)
	{
		if (recoil) {
			recoil.SetWeaponHolderParent (recoil.weaponPos);
		}

		yield return null;
		// After reparenting, the coroutine waits until any transition on this layer has finished.
		while (anim.IsInTransition (layer)) {
			yield return null;
		}

	}
}
