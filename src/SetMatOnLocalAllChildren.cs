/*
 * In Awake, and only for the locally owned networked object, replaces every material slot with
 * matToSet on every skinned and plain mesh renderer below this object, inactive ones included.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetMatOnLocalAllChildren : Photon.MonoBehaviour 
{
    public Material matToSet;
    List<Material> mats = new List<Material>(); 

    void Awake ()
    {
        // A PhotonView must be present on the root object.
        if(transform.root.GetComponent<PhotonView>().isMine)
        {
            SkinnedMeshRenderer[] renders = GetComponentsInChildren<SkinnedMeshRenderer>(true);
            MeshRenderer[] rends = GetComponentsInChildren<MeshRenderer>(true);

            Material[] newMats = new Material[]{matToSet};
            foreach(var render in renders)
            {
                render.material = matToSet;
                // Assigning material alone changes only the first slot, so an array of matToSet as
                // long as the renderer's slot count replaces every slot at once.
                newMats = new Material[render.materials.Length];
                for(int i = 0; i < newMats.Length; i++)
                {
                    newMats[i] = matToSet;
                }
                render.materials = newMats;

                for(int i = 0; i < render.materials.Length; i++)
                {
                    render.materials[i] = matToSet;
                }
            }
            // The same full slot replacement for non-skinned mesh renderers.
            foreach(var rend in rends)
            {
                rend.material = matToSet;

                newMats = new Material[rend.materials.Length];
                for(int i = 0; i < newMats.Length; i++)
                {
                    newMats[i] = matToSet;
                }
                rend.materials = newMats;
            }
        }
    }

    void Start ()
    {
       
    }
}
