/*
 * Holds a MeshManager for a ragdoll object, created with the component so it is never null.
 */
using UnityEngine;

public class RagdollPrefab : MonoBehaviour {


	public CharSceneEffectController.MeshManager _meshRenderer = new CharSceneEffectController.MeshManager(); 


}
