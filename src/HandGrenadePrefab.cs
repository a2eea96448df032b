/*
 * Networked thrown grenade. In Start, the owning client applies the throw force from the
 * instantiation data and other clients make the body kinematic. Only the master client runs the
 * fuse timer. When the timer ends, it damages each collider tagged Character within the radius,
 * plays explosion effect and sound through the network calls, and asks all clients to destroy it.
 */
using UnityEngine;
using Player;
using System.Collections;




[RequireComponent(typeof(Rigidbody))]
public class HandGrenadePrefab : Photon.MonoBehaviour
{
    #region Editor

    [SerializeField]
    private float _explosiveRadius = 10;
    [SerializeField]
    private float _damage = 40;
    #endregion Editor
    #region Unity


    [SerializeField]
    void Start()
    {

        if (!photonView.isMine)
        {
            transform.GetComponent<Rigidbody>().isKinematic = true;
        }
        else
        {
            // Index 0 must be the force Vector3 and index 1 the fuse delay float, as ThrowGrenade
            // packs them.
            Vector3 force = (Vector3)photonView.instantiationData[0];
            ApplyForce(force);
        }
        if (PhotonNetwork.isMasterClient)
         {
            float delay = (float)photonView.instantiationData[1];
            StartCoroutine(DestroyTimer(delay));
            Debug.Log("isMasterClient: GRENADE");


        }

    }
    IEnumerator DestroyTimer(float delay)
    {
        yield return new WaitForSeconds(delay);
        Explode();
    }

    #endregion Unity
    #region Private Methods
    private void Explode()
    {

        Collider[] cols = Physics.OverlapSphere(transform.position, _explosiveRadius);

        foreach (Collider col in cols)
        {
            if (col.tag == "Character")
            {
                // Flat damage, not scaled by distance, applied once per tagged collider found;
                // each one needs CharVitality on its root.
                col.transform.root.GetComponent<CharVitality>().AdjCurHealthNET(-_damage, Vector3.zero);
            }
        }
        VFXController.inst.PlayVFX_NET(VFXController.index.explosion, transform.position, Quaternion.identity);
        SFXController.inst.PlaySoundByIndexNET(1, transform.position);



        DestroySelf_NET();
    }
    protected virtual void ApplyForce(Vector3 force)
    {
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        // Pushing at a point 0.5 units to the side of the center also makes the grenade spin.
        rigidbody.AddForceAtPosition(force, rigidbody.transform.TransformPoint(new Vector3(-0.5f, 0, 0)));
    }

    #endregion Private Methods
    #region Destroy
    public virtual void DestroySelf_NET()
    {
        photonView.RPC("DestroySelf_RPC", PhotonTargets.All, null);
    }

    [RPC]
    protected virtual void DestroySelf_RPC()
    {
        // With instantiationId 0, every client destroys its own copy; otherwise only the owner
        // calls PhotonNetwork.Destroy.
        if (photonView.instantiationId == 0)
        {
            Destroy(gameObject);
        }
        else
        {
            if (photonView.isMine)
            {
                PhotonNetwork.Destroy(gameObject);
            }
        }
    }

    #endregion Destroy
}
