/*
 * Synchronizes a player character's look target and four animator parameters through Photon,
 * writing and reading them in matching order. On non-owning clients, it eases the look target
 * toward the last received position rather than snapping it.
 */
using UnityEngine;
using Player;

public class NetworkChar_Player : NetworkChar
{
	
 
	PlayerController playerController;
	Animator anim;

	public Transform lookTarget;
	Vector3 coorectLookTargetPos = Vector3.zero;

	 

	protected override void Awake ()
	{
		base.Awake ();
		playerController = transform.root.GetComponent<PlayerController> (); 
		coorectLookTargetPos = lookTarget.position;
	}

	protected void Start ()
	{
		// anim stays null until Start runs, so the stream hooks depend on Start having run first.
		anim = playerController.anim;
	}

	protected override void OnStreamRecieve (PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnStreamRecieve (stream, info);

		coorectLookTargetPos = (Vector3)stream.ReceiveNext ();
		

		anim.SetFloat ("Forward", (float)stream.ReceiveNext ());
		anim.SetInteger ("Weapon", (int)stream.ReceiveNext ());
		anim.SetInteger ("Stance", (int)stream.ReceiveNext ());
		anim.SetBool ("Run", (bool)stream.ReceiveNext ());

	}

	protected override void OnStreamWritting (PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnStreamWritting (stream, info);

		stream.SendNext (lookTarget.position);

		stream.SendNext (anim.GetFloat ("Forward"));
		stream.SendNext (anim.GetInteger ("Weapon"));
		stream.SendNext (anim.GetInteger ("Stance"));
		stream.SendNext (anim.GetBool ("Run"));
	}

	protected override void OnUpdateNotMyView ()
	{
		base.OnUpdateNotMyView ();

		// A factor of deltaTime*10 closes about a sixth of the gap per frame at 60 fps (0.0167*10
		// ≈ 0.17). Vector3.Lerp clamps factors above 1, so a frame longer than 0.1 s snaps
		// straight to the target.
		lookTarget.position = Vector3.Lerp (lookTarget.position, coorectLookTargetPos, Time.deltaTime*10);

 
	}
}
