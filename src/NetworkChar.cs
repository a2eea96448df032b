/*
 * Routes Photon's per-tick serialization to overridable write and receive hooks, depending on the
 * stream direction. Each frame on clients that don't own the view, it calls an overridable update
 * hook. Awake caches the transform and seeds the stored position and rotation from it.
 */
using UnityEngine;

public class NetworkChar : Photon.MonoBehaviour
{
	protected Transform myTransform;
	protected Vector3 correctPlayerPos = Vector3.zero;
	protected Quaternion correctPlayerRot = Quaternion.identity;


	protected virtual void Awake ()
	{
		myTransform = this.transform;
		correctPlayerPos = myTransform.position;
		correctPlayerRot = myTransform.rotation;


	}

 

	protected void Update ()
	{
		if (!this.photonView.isMine) {
			OnUpdateNotMyView ();

		}

	}

	protected void OnPhotonSerializeView (PhotonStream stream, PhotonMessageInfo info)
	{
		if (stream.isWriting) {
			OnStreamWritting (stream, info);
			 
		} else {
			OnStreamRecieve (stream, info);

		}
	}

	protected virtual void OnStreamWritting (PhotonStream stream, PhotonMessageInfo info)
	{
	}

	protected virtual void OnStreamRecieve (PhotonStream stream, PhotonMessageInfo info)
	{
	}

	protected virtual void OnUpdateNotMyView ()
	{

	}
}
