/*
 * Base for effect components: subclasses override PlayEffect, and disabling the object stops every
 * coroutine the effect started.
 */
using UnityEngine;

public abstract class Effect : MonoBehaviour{
	
	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
		StopAllCoroutines();
	}
	
	public virtual void PlayEffect()
	{
	}
}
