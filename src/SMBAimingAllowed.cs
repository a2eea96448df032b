/*
 * An animator state behaviour that allows aiming on the root PlayerController shortly before a
 * state ends, and disallows it when the state exits to anything but Fire. The disallowed counter
 * links the two: each non-Fire exit raises it. A StateMachineBehaviour can't run coroutines, so
 * the delayed allow runs on the PlayerController and takes effect only if the counter is
 * unchanged.
 */
using Player;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class SMBAimingAllowed : StateMachineBehaviour {
	private PlayerController player;
	private int disallowed;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		base.OnStateEnter (animator,stateInfo, layerIndex);

		player = animator.transform.root.GetComponent<PlayerController>();
		if (player) {
			// A 2-second state, for example, schedules the allow after 1.9 seconds.
			player.StartCoroutine(DelayedAimingAllowed(stateInfo.length*0.95f));
		}

	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		base.OnStateExit(animator,stateInfo, layerIndex);

		if (!animator.GetNextAnimatorStateInfo(layerIndex).IsName("Fire")) {
			disallowed++;
			SetAimingAllowed(false);
			Debug.Log ("AIMING ALLOWed");
		} else {
			Debug.Log ("NOT AIMING ALLOWD");
		}

	}

	private void SetAimingAllowed(bool isAllowed) {
		if (player) {
			player.SetAimingAllowed(isAllowed);
		}
	}

	// A wait that an exit to another state has outlasted allows nothing.
	private IEnumerator DelayedAimingAllowed (float waitTime) {

		int disallowedAtStart = disallowed;
		yield return new WaitForSeconds(waitTime);

		if (disallowedAtStart == disallowed) {
			SetAimingAllowed(true);
		}
	}
}
