/*
 * Turns off shadow casting once, at Awake, on every skinned and static mesh renderer under this
 * object.
 */
using UnityEngine;

public class DeActivateShadows : MonoBehaviour {

	// Use this for initialization
    void Awake()
    {
        // The true argument also reaches inactive children.
        var meshes = GetComponentsInChildren<SkinnedMeshRenderer>(true);

        foreach (var mesh in meshes)
        {
            mesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }

        var staticMeshes = GetComponentsInChildren<MeshRenderer>(true);

        foreach (var mesh in staticMeshes)
        {
            mesh.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
        }
	}
	
}
