/*
 * Synchronizes an AI character's look target and three animator parameters. The owner writes them
 * on each serialization tick. Other clients read them into the animator and snap the look target
 * to the received position every frame.
 */
using UnityEngine;

public class NetworkChar_AI : NetworkChar
{
	Animator anim;
	public Transform lookTarget;
	Vector3 coorectLookTargetPos = Vector3.zero;


	protected override void Awake ()
	{
		base.Awake ();
		anim = GetComponentInChildren<Animator> ();

		coorectLookTargetPos = lookTarget.position;
		 
	}

	protected override void OnStreamRecieve (PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnStreamRecieve (stream, info);

		// Reads must match the writes in OnStreamWritting in order and type: position, Move,
		// Reload, then Crouch. A mismatch throws on the cast or assigns values to the wrong
		// parameters.
		coorectLookTargetPos = (Vector3)stream.ReceiveNext ();
			
		anim.SetInteger ("Move", (int)stream.ReceiveNext ());
		anim.SetBool ("Reload", (bool)stream.ReceiveNext ());
		anim.SetBool ("Crouch", (bool)stream.ReceiveNext ());

	}

	protected override void OnStreamWritting (PhotonStream stream, PhotonMessageInfo info)
	{
		base.OnStreamWritting (stream, info);

		stream.SendNext (lookTarget.position);

		
		stream.SendNext (anim.GetInteger ("Move"));
		stream.SendNext (anim.GetBool ("Reload"));
		stream.SendNext (anim.GetBool ("Crouch"));
	}

	protected override void OnUpdateNotMyView ()
	{
		base.OnUpdateNotMyView ();
		lookTarget.position = coorectLookTargetPos;


	}
}
