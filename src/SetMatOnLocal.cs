/*
 * Replaces this object's mesh or skinned mesh material with matToSet at Start, but only on the
 * locally owned networked instance; copies owned by other players keep their materials.
 */
using UnityEngine;

public class SetMatOnLocal : Photon.MonoBehaviour 
{
    public Material matToSet;

    void Start ()
    {
        SetMat();
    }

    public void SetMat ()
    {
        // Needs a PhotonView on the root; isMine limits the change to the local player's own
        // instance.
        if(transform.root.GetComponent<PhotonView>().isMine)
        {
            SkinnedMeshRenderer render = transform.GetComponent<SkinnedMeshRenderer>();
            MeshRenderer rend = transform.GetComponent<MeshRenderer>();
            if(render)
            {
                render.material = matToSet;
            }
            if(rend)
            {
                rend.material = matToSet;
            }
        }
    }
}
