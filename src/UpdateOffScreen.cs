/*
 * Makes every skinned mesh renderer beneath this object, inactive ones included, keep updating
 * while offscreen.
 */
using UnityEngine;

public class UpdateOffScreen : MonoBehaviour {

	void Awake()
	{
		SkinnedMeshRenderer[] mesh = GetComponentsInChildren<SkinnedMeshRenderer>(true);
		foreach(SkinnedMeshRenderer m in mesh)
		{
			m.updateWhenOffscreen = true;
		}
		
	}
}
