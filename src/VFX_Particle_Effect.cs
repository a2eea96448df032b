/*
 * One-shot particle effect with optional 3D sound: each time the pooled object is enabled it plays
 * its particles and clip, then is handed back to the pool with Recycle(2.0f).
 */
using UnityEngine;
using ObjectPooling;

[RequireComponent (typeof(AudioSource))]
public class VFX_Particle_Effect : Effect {

	ParticleSystem partSys;
	AudioSource audioSource;
	public AudioClip audioClip;

	void Awake () {
		
		partSys = GetComponent<ParticleSystem>();
		audioSource = GetComponent<AudioSource>();
		
		// A spatialBlend of 1 makes the sound fully 3D, so it fades with distance from the effect.
		if(audioSource)
			audioSource.spatialBlend = 1f;
		
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		PlayEffect();
		gameObject.Recycle(2.0f);
	}
	public override void PlayEffect()
	{
		base.PlayEffect();
		if(audioClip != null)
			audioSource.PlayOneShot(audioClip);
		// Passing true also plays the particle systems of child objects.
		partSys.Play(true);
	}
}
