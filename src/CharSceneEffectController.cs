/*
 * Keeps a character's visible effects in sync over Photon. Each public method sends an RPC that
 * runs its private handler on every client: it plays scene-weapon shot effects, sets animator
 * triggers, toggles the active weapon's mesh renderers or switches the outfit. Outfits are looked
 * up by side and id in serialized per-side lists and applied through MeshManager onto the body,
 * legs and helmet renderers. The chosen id is stored so that GetActOutfit can find that outfit
 * again for the character's current side.
 */
using UnityEngine;
using System.Collections.Generic;
using FPS;

public class CharSceneEffectController : Photon.MonoBehaviour
{
	private Character _char;
	[SerializeField]
	private OutfitsForSide[] _outfitsForSide;
	[SerializeField]
	private MeshManager _ownMeshManager = new MeshManager();
	[System.Serializable]
	public class MeshManager
	{
		public SkinnedMeshRenderer _upperBody;
		public SkinnedMeshRenderer _legs;
		public SkinnedMeshRenderer _helmet;

		public void ApplyOutfit (Outfit newOutfit, Character ownChar)
		{
			if (_upperBody) {
				_upperBody.sharedMesh = newOutfit._meshSettings._upperBody;
			}
			if (_legs) {
				_legs.sharedMesh = newOutfit._meshSettings._legs;
				_legs.materials = newOutfit._matSettings._legMat;
			}
			if (_helmet) {
				_helmet.sharedMesh = newOutfit._meshSettings._helmet;
			}
			// Meshes and leg materials are swapped for every character, but upper-body and helmet
			// materials only when ownChar isn't the local player, so the local player's own upper
			// body and helmet keep their current materials.
			if (ownChar != NetworkManager.inst.myPlayer || ownChar == null) {
				if (_upperBody) {
					_upperBody.materials = newOutfit._matSettings._upperBodyMat;
				}
				if (_helmet) {
					_helmet.materials = newOutfit._matSettings._helmetMat;
				}
			}

		}
	}

	[System.Serializable]
	public class MeshSettings
	{
		public Mesh _upperBody;
		public Mesh _legs;
		public Mesh _helmet;
	}
	[System.Serializable]
	public class MatSettings
	{
		public Material[] _upperBodyMat;
		public Material[] _legMat;
		public Material[] _helmetMat;
	}
	[System.Serializable]
	public class Outfit
	{
		public int _id;
		public MatSettings _matSettings = new MatSettings();
		public MeshSettings _meshSettings = new MeshSettings();
	}
	[System.Serializable]
	public class OutfitsForSide
	{
		public Side _side;
		public List<Outfit> _outfits = new List<Outfit>();
	}

	public int _outfitID{ get; private set; }

	void Awake ()
	{
		_char = GetComponent<Character> ();
	}


	void Start ()
	{
	}

	public void PlaySceneWeaponFireEffect ()
	{
		photonView.RPC ("PlaySceneWeaponFireEffectRPC", PhotonTargets.All);
	}
	[RPC]
	private void PlaySceneWeaponFireEffectRPC ()
	{

		SceneWeapon activeSceneWeapon = _char.equipMgr.activeSceneItem as SceneWeapon;
		if (activeSceneWeapon) {

			activeSceneWeapon.PlayShotSound ();
			// Every client plays the shot sound, but Fire runs only where this character isn't the
			// local player.
			if (NetworkManager.inst && NetworkManager.inst.myPlayer != _char) {
				activeSceneWeapon.Fire ();
			}
		}
	}

	//ANIM TRIGGER
	public void SetAnimTriggerNet (string triggerName)
	{
		photonView.RPC ("SetAnimTriggerRPC", PhotonTargets.All, triggerName);
	}

	[RPC]
	private void SetAnimTriggerRPC (string triggerName)
	{
		_char.anim.SetTrigger (triggerName);
	}

	public void SetActiveItemRenderer (bool set)
	{
		photonView.RPC ("SetActiveItemRendererRPC", PhotonTargets.All, set);
	}

	[RPC]
	protected void SetActiveItemRendererRPC (bool set)
	{
		MeshRenderer[] activeItemRenderer = _char.equipMgr.activeWeapon.GetComponentsInChildren<MeshRenderer> ();
		for (int i = 0; i < activeItemRenderer.Length; i++) {
			activeItemRenderer [i].enabled = set;
		}
	}

	public void ChangeOutfitNET (Side side, int id)
	{
		// AllBuffered keeps the call on the server, so clients that join later also apply the
		// outfit; the side is sent as an int and cast back to Side in the handler.
		photonView.RPC ("ChangeOutfitRPC", PhotonTargets.AllBuffered, (int)side, id);
	}

	[RPC]
	private void ChangeOutfitRPC (int side, int id)
	{
		foreach (OutfitsForSide outfitsForSide in _outfitsForSide) {
			if (outfitsForSide._side == (Side)side) {

				foreach (Outfit outfit in outfitsForSide._outfits) {

					// If no outfit matches, nothing changes and _outfitID keeps its old value; if
					// several share the id, each is applied in turn and the last one wins.
					if (outfit._id == id) {

						_ownMeshManager.ApplyOutfit (outfit, _char);
						_outfitID = id;
					}
				}
			}
		}
	}
	public void LocalShowUpperBody (bool set)
	{
		if (set) {
			// Showing restores the current outfit's upper-body materials and keeps the renderer
			// updating while off screen; hiding leaves the material choice to SetMatOnLocal.
			_ownMeshManager._upperBody.materials = GetActOutfit ()._matSettings._upperBodyMat;
			_ownMeshManager._upperBody.updateWhenOffscreen = true;
		} else {
			_ownMeshManager._upperBody.GetComponent<SetMatOnLocal> ().SetMat ();
		}
	}

	public Outfit GetActOutfit ()
	{
		foreach (OutfitsForSide outfitsForSide in _outfitsForSide) {
			// Matches on the character's current side, so if no outfit on that side has _outfitID,
			// the method falls through to null.
			if (outfitsForSide._side == _char._mySide) {
	
				foreach (Outfit outfit in outfitsForSide._outfits) {
	
					if (outfit._id == _outfitID) {
						return outfit;
					}
				}
			}
		}
		return null;
	}
}
