/*
 * Adds a bolt-cycling pause to a player firearm. After a shot that leaves rounds in the magazine,
 * firing is blocked and a coroutine waits 0.4 seconds, then triggers the bolt animation on both
 * the player and weapon animators. The next finished-reload event clears the block instead of
 * reaching the base reload handling.
 */
using System.Collections;
using UnityEngine;

public class FireArmPlayerBoltAction : FireArmPlayer
{
	public bool isBoltReloading;

	protected override void Start ()
	{
		base.Start ();
		isBoltReloading = false;
	}

	protected override void OnEnable ()
	{
		base.OnEnable ();
		isBoltReloading = false;
		// Stopping coroutines on re-enable drops any pending bolt trigger, matching the cleared
		// flag above.
		StopAllCoroutines ();
		Debug.Log (player);
	}

	protected override bool IsFireAllowed ()
	{
		if (base.IsFireAllowed () && !isBoltReloading) {
			return true;
		}
			
		return false;
	}

	protected override void OnFired ()
	{
		base.OnFired (); 

		if (_actMagAmmo > 0) {
			isBoltReloading = true;
			StartCoroutine (DelayedBoltReload (0.4f));
		}
	}

	protected override void OnFinishedReload (Events.Char.FinishedReload e)
	{
		Debug.Log ("OnFinishedReload");

		if (!isBoltReloading) {
			
			base.OnFinishedReload (e);
		} else if (isBoltReloading) {
			isBoltReloading = false;
		}
	}

	IEnumerator DelayedBoltReload (float delay)
	{
		
		yield return new WaitForSeconds (delay);
	
		player.recoil.SetWeaponHolderParent (player.recoil.weaponPos);
		player.anim.SetTrigger ("BoltReload");
		_anim.SetTrigger ("BoltReload");


	}

}
