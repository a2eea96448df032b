/*
 * Only holds a CharSceneEffectController.MeshManager instance, created along with the component.
 */
using UnityEngine;

public class WeponModel : MonoBehaviour {

    public CharSceneEffectController.MeshManager _meshRenderer = new  CharSceneEffectController.MeshManager();
}
