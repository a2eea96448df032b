/*
 * Muzzle flash: each PlayEffect emits one particle and lights a point light for effectDuration
 * seconds, then switches the light off.
 */
using UnityEngine;
using System.Collections;

public class MuzzleEffect : Effect {

	/// <summary>
	/// Seconds the light stays on per shot.
	/// </summary>
	public float effectDuration = 0.1f;
	ParticleSystem particleSys;
	Light pointLight;
	
	void Awake()
	{
		particleSys = GetComponentInChildren<ParticleSystem>();
		pointLight = GetComponentInChildren<Light>();
	}
	void Start () {
	
		// The light starts off so it only shows during a flash.
		pointLight.enabled = false;
	}
	
	public override void PlayEffect()
	{
		base.PlayEffect();
		// A newer shot's flash keeps the light on for its full time.
		StopAllCoroutines();
		StartCoroutine(EffectRoutine());
	}
	
	IEnumerator EffectRoutine()
	{
		// Emits exactly one particle per shot instead of letting the system play continuously.
		particleSys.Emit(1);
		pointLight.enabled = true;
		
		yield return new WaitForSeconds(effectDuration);
		
		pointLight.enabled = false;
	}
	
}
