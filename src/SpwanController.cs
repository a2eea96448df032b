/*
 * Respawn timing and network instantiation for the local client. StartRespwanCountDown counts
 * _timeToRespwan down from the current game mode's respawn time once per frame, and
 * IsPlayerAllowedToSpwan reports true once it reaches zero. The two instantiate helpers wrap
 * Photon: scene objects are created only when this object's photonView is mine, player-owned
 * objects always.
 */
using UnityEngine;
using System.Collections;
using ObjectPooling;
using Events.Char.Player;
using Events;
using Events.Char;

public class SpwanController : Photon.MonoBehaviour {

	public static SpwanController inst;

	//Spwaning things
	private float _timeToRespwan = 0f;
	public float TimeToRespwan
	{
		get{return _timeToRespwan;}
	}
	
	void Awake()
	{
		inst = this;
	}

	public void StartRespwanCountDown()
	{
		// The delay comes from the active game mode, 10 seconds by default.
		StartCoroutine(RespwanCountDown(GamemodeManager.CurrentGamemode._respwanTime));
	}
	
	IEnumerator RespwanCountDown(float delay) {
		
		_timeToRespwan = delay;
		// Counted down per frame; example: a 10-second delay at 60 frames per second takes about
		// 600 frames.
		while(_timeToRespwan > 0)
		{
			_timeToRespwan -= Time.deltaTime;
			yield return null;
		}
		// Clamps the overshoot, for example -0.01, back to exactly zero.
		_timeToRespwan = 0;
	}
	
	public bool IsPlayerAllowedToSpwan()
	{
		// Also true before any countdown has run, since the timer starts at zero.
		if(_timeToRespwan <= 0)
			return true;
		return false;
	}
	
	public GameObject InstantiatePhotonSceneObj(string name,Vector3 pos,Quaternion rot,int group,object[] data)
	{
		GameObject ret = null;
		
		// When the view is not mine nothing is created and null is returned.
		if(photonView.isMine)
		{
			ret = PhotonNetwork.InstantiateSceneObject(name,pos,rot,group,data);
		}
		
		return ret;
	}
	public GameObject InstantiatePhoton(string name,Vector3 pos,Quaternion rot,int group,object[] data)
	{
		return PhotonNetwork.Instantiate(name,pos,rot,group,data);
	}
	

	
}
