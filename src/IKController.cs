/*
 * Runs the character's FinalIK aim and full-body solvers, plus the location copy and camera aim,
 * by hand each LateUpdate. Start switches those components off so they run only when this class
 * calls them. The aim axis and pole weight are blended toward a reload pose and back.
 */
using UnityEngine;
using System.Collections;
using RootMotion.FinalIK;

public class IKController : PlayerComponent {
	
	public Limbs limbs = new Limbs ();
	public AimIK aimIk;
	public FullBodyBipedIK ik;
	public CopyLocation copyLoc;
	public AimTest camAim;
	public bool isReloading;

	Vector3 aimIkDefAxis;
	
	[System.Serializable]
	public class Limbs{
		public Transform leftHand;
		public Transform rightHand;
		public Transform weaponHolder;
	}
	
	void Start(){
		aimIk.Disable();
		ik.Disable();
		copyLoc.enabled = false;
		camAim.enabled = false;
		// Stores the axis as configured, before any reload changes it, so the aim can blend back
		// to it when the reload ends.
		aimIkDefAxis = aimIk.solver.axis;
	}

	protected override void Awake(){
		base.Awake();
		// Awake runs before Start, so both solvers are found from the root of the hierarchy before
		// Start disables them.
		aimIk = transform.root.GetComponentInChildren<AimIK>();
		ik = transform.root.GetComponentInChildren<FullBodyBipedIK>();
	}
	
	void OnEnable(){
		
	}
	
	void OnDisable(){
		if(_lerpAimIkWeightJob != null){
			_lerpAimIkWeightJob.kill();
		}
	}

	void LateUpdate(){
		ApplyReloadAnim();
		aimIk.solver.Update();
		copyLoc.LateUpdate();
		ik.solver.Update();
		camAim.LateUpdate();
	}

	void ApplyReloadAnim(){
		float smoothSpeed = 8;
		if(!player || !player.activeWeapon){
			return;
		}
		// While reloading, the aim axis follows the player's forward in the aimed transform's
		// local space. At 60 fps the factor is about 0.13, so each frame closes roughly 13% of the
		// remaining gap.
		if(player.activeWeapon._isReloading){
			aimIk.solver.axis = aimIk.solver.transform.InverseTransformDirection(player.transform.forward);
			aimIk.solver.poleWeight = Mathf.Lerp(aimIk.solver.poleWeight, 0, Time.deltaTime * smoothSpeed);
		} else{
			aimIk.solver.axis = Vector3.Lerp(aimIk.solver.axis, aimIkDefAxis, Time.deltaTime * smoothSpeed);
			aimIk.solver.poleWeight = Mathf.Lerp(aimIk.solver.poleWeight, 1, Time.deltaTime * smoothSpeed);
		}
	}
	/// <summary>
	/// Only one weight blend runs at a time: a new request kills the previous job, and so does
	/// OnDisable.
	/// </summary>
	Job _lerpAimIkWeightJob;
	public void LerpAimIkWeight(float targetValue, float smoothSpeed){
		if(_lerpAimIkWeightJob != null){
			_lerpAimIkWeightJob.kill();
		}
		_lerpAimIkWeightJob = Job.make(LerpAimIkWeightRoutine(targetValue, smoothSpeed));
	}

	IEnumerator LerpAimIkWeightRoutine(float targetValue, float smoothSpeed){
		Debug.Log("LerpAimIkWeightRoutine");
		float delta = 100f;
		// The starting delta of 100 makes sure the loop runs at least once. Once the weight is
		// within 0.01 of the target it snaps to it exactly. With a smoothSpeed of zero the loop
		// never gets closer to the target.
		while(delta > 0.01){
			aimIk.solver.IKPositionWeight = Mathf.Lerp(aimIk.solver.IKPositionWeight, targetValue, Time.deltaTime * smoothSpeed);
			delta = Mathf.Abs(aimIk.solver.IKPositionWeight - targetValue);
			yield return null;
		}
		aimIk.solver.IKPositionWeight = targetValue;
		yield break;
	}
}
