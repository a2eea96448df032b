/*
 * Soldier AI that fires its active firearm in timed bursts. ActionAttack wraps a Shoot coroutine
 * in a Job only when the current target is in sight and alive and no earlier shot job is running.
 * Shoot picks a style from the target's distance, fires every frame for the burst time, then
 * waits. OnDisable kills a running job, so shooting stops while the soldier is disabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;


namespace AI
{
	public class AISoldierController : AIController
	{
		[SerializeField]
        private ShootingOptions shootingOptions = new ShootingOptions();
		private Job ShootJob;

		[Serializable]
		public class ShootingOptions {
			public float minDistAggressive = 5f;
			public float minDistBurst = 15f;
			public float waitTimeAfterBurst = 1.5f;
		}
		
		public enum ShootingStyle {
			Aggressive,
			Supressive,
			Burst,
			Semi,
		}

		#region initialization
		protected override void Awake ()
		{
			base.Awake ();
			
		}
		
		protected override void OnEnable ()
		{
			base.OnEnable ();
		}

		protected override void OnDisable ()
		{
			base.OnDisable ();
			if (ShootJob != null) {
				ShootJob.kill ();
			}
		}

		protected override void Start ()
		{
			base.Start ();
		}

		protected override void Update ()
		{
			//call parent
			base.Update ();
		}

		/// <summary>
		/// Waits two frames, then equips the named weapon through the equipment manager.
		/// </summary>
		IEnumerator DelayedActivateWeapon()
		{
			yield return null;
			yield return null;
			equipMgr.SetItemNET("k98",true);
		}

		#endregion initialization

		#region action methods

		#endregion
		public override void ActionAttack ()
		{
			if (_targetAct != null && _targetAct.isInSight && _targetAct._char.isAlive) {
				if (ShootJob == null || !ShootJob.running) {
					ShootJob = new Job (Shoot ());
				}
			}
		}

		/// <summary>
		/// _distanceSqr is compared with squared thresholds. With the defaults, 16 &lt;= 25 gives
		/// Aggressive, 100 &lt;= 225 gives Burst, and 400 stays Semi. A firearm with only one
		/// allowed fire mode, or no target, keeps Semi.
		/// </summary>
		ShootingStyle ChosseShootingStyleOnDistToTarget ()
		{
			ShootingStyle shootingstyle = ShootingStyle.Semi;

			if (GetActFireArm && GetActFireArm._fireModesAllowed.Length == 1) {
				return shootingstyle;
			}

			if (_targetAct == null) {
				return shootingstyle;
			}

			if (_targetAct._distanceSqr <= shootingOptions.minDistAggressive*shootingOptions.minDistAggressive) {
				shootingstyle = ShootingStyle.Aggressive;
			} else if (_targetAct._distanceSqr <= shootingOptions.minDistBurst*shootingOptions.minDistBurst) {
				shootingstyle = ShootingStyle.Burst;
			}

			return shootingstyle;
		}


		protected virtual IEnumerator Shoot ()
		{	
			if(GetActFireArm==null)
				yield break;
			float t = 0;
			float burstTime = 0;
			float waitTimeAfterBurst = 0;
			switch(ChosseShootingStyleOnDistToTarget())
			{
				case ShootingStyle.Semi:
				{
				
					burstTime = 0;
					waitTimeAfterBurst = UnityEngine.Random.Range(0.4f,1.5f);
					break;
				}
				
				case ShootingStyle.Burst:
				{
				
					burstTime = UnityEngine.Random.Range(0.15f,0.4f);
					waitTimeAfterBurst = 1.0f;
					break;
				}
				
				case ShootingStyle.Supressive:
				{
					burstTime = 0.8f;
					waitTimeAfterBurst = 1.5f;
					break;
				}
				
				case ShootingStyle.Aggressive:
				{
					burstTime = 1.5f;
					waitTimeAfterBurst = 0f;
					break;
				}
				
				default:
				{
					burstTime = 0;
					waitTimeAfterBurst = 0;
					break;
				}
			}
			// The loop runs at least once because t starts at 0, so Semi with burstTime 0 still
			// fires one shot. Each frame fires only while the target stays visible and alive.
			while (t <= burstTime) {
				if (_targetAct != null && _targetAct.isInSight && _targetAct._char.isAlive) {
					equipMgr.GetActiveFireArm.Fire ();

				}
				t += Time.deltaTime;
				yield return null;
			}
			// Shoot ends only after this pause, which is zero for Aggressive and random between
			// 0.4 and 1.5 s for Semi.
			yield return new WaitForSeconds(waitTimeAfterBurst);
		}

		/// <summary>
		/// Returns the active weapon only when it is a FireArmBase; Unity's object truth test also
		/// turns a destroyed firearm into null.
		/// </summary>
		public FireArmBase GetActFireArm {
			get {
				FireArmBase firearm = equipMgr.activeWeapon as FireArmBase;
				if (firearm) {
					return firearm;
				} else {
					return null;
				}
			}
		}

	}
		
		
}
