/*
 * Persists across scene loads as a static singleton that drives the Photon flow. Connecting loads
 * the main menu and turns on automatic scene sync. Joining a room makes the master client load
 * sceneToLoad for the room. Each gameplay scene load then network-instantiates the local player,
 * marks it not alive, enables its input, raises an init event and shows the team chooser. The
 * spawn methods later move that stored player and raise a respawn event on it.
 */
using UnityEngine;

public class NetworkManager : Photon.MonoBehaviour
{
	public static NetworkManager inst;

 

	public string sceneToLoad { get; set; }
	public string roomName = "room";
 
	public Player.PlayerController myPlayer;

	void Awake ()
	{
		sceneToLoad = string.Empty;
		DontDestroyOnLoad (this.gameObject);
		inst = this;
	}

	void Start ()
	{
 

		

	}

	 

	void OnConnectedToPhoton ()
	{
		Application.LoadLevel ("MainMenu");
		UIManager.inst._mainMenu.Draw (true);
		UIManager.inst._infoBox.SpwanMessage ("Login successful");
		// With this on, PhotonNetwork.LoadLevel on the master client also loads that level on the
		// other clients in the room.
		PhotonNetwork.automaticallySyncScene = true;	
	}

	void OnFailedToConnectToPhoton (DisconnectCause disconectCause)
	{
		UIManager.inst._infoBox.SpwanMessage (disconectCause + "\n Sorry for that. Please try reloading the Game");
		Login.inst.Draw (true);
		 
	}

	void OnJoinedLobby ()
	{
			
	}
			
	void OnJoinedRoom ()
	{
		Debug.Log ("OnJoinedRoom");

 	 	// Awake sets sceneToLoad to empty, so joining a room loads nothing unless a scene name was
 	 	// assigned first.
 	 	if (sceneToLoad != string.Empty &&  PhotonNetwork.isMasterClient) {
			PhotonNetwork.LoadLevel (sceneToLoad);

		}


	}

  
			
	void OnPhotonPlayerConnected (PhotonPlayer player)
	{
		 
	}

	void OnPhotonPlayerDisconnected (PhotonPlayer player)
	{
		Debug.Log ("OnPhotonPlayerDisconnected");


		// Clears the buffered RPCs the leaving player sent, so later joiners don't replay them.
		PhotonNetwork.RemoveRPCs (player);
	}

 

	public void OnCreatedRoom ()
	{
		Debug.Log ("OnCreatedRoom");
	}

	void OnLevelWasLoaded (int level)
	{
		// Menu and empty scenes return early, so a player is only created in other scenes.
		if (Application.loadedLevelName == "Empty" || Application.loadedLevelName == "MainMenu") {
			return;
		}
 	
		// Resumes dispatch of incoming Photon messages in case it was paused during the load.
		PhotonNetwork.isMessageQueueRunning = true;

 		if (PhotonNetwork.room != null) { 
			
			InitializeWorldPlayer ();
			Debug.Log ("InitializeWorldPlayer");
		}

	
	}

	 

	public void Connect ()
	{
		PhotonNetwork.ConnectUsingSettings ("A_1.0");
	}

	public void DisConnect ()
	{
		 
		PhotonNetwork.Disconnect ();
		UserManager.inst._isLoggedIn = false;
		 

	}

	public void DisconectFromRoom ()
	{ 
		PhotonNetwork.LeaveRoom ();
		Application.LoadLevel ("Empty");

	}

	 

	[RPC]
	void OnPlayerJoined (PhotonPlayer photonPlayer)
	{
		Debug.Log ("OnPlayerJOINED);");
		if (photonPlayer == null) {
			Debug.LogError ("NO PHOTONPLAYER");
			return;
		}

		// Only the client whose own player ID matches creates a player, even when the RPC reaches
		// every client.
		if (photonPlayer.ID == PhotonNetwork.player.ID) {
			InitializeWorldPlayer ();
		}
	}

 

	void InitializeWorldPlayer ()
	{
		// Every client in the room gets a copy of this instance, but only the calling client
		// stores it in myPlayer.
		GameObject player = PhotonNetwork.Instantiate ("PlayerChar", Vector3.zero, Quaternion.identity, 0);

		 

		myPlayer = player.GetComponent<Player.PlayerController> ();
		myPlayer.SetNameNET (UserDataManger.inst.userName);

		myPlayer.isAlive = false;

		myPlayer.GetComponentInChildren<Player.UserInput> ().enabled = true;
		GameMaster.inst.eventManager.Raise (new Events.Char.Player.PlayerInitEvent (myPlayer));

		UIManager.inst._ChooseTeam.Draw (true);
		UIManager.inst._respwan.Draw (false);
 
	}

	/// <summary>
	/// Moves the stored local myPlayer; the photonPlayer argument is not read.
	/// </summary>
	public void SpwanWorldPlayerNET (Vector3 pos, Quaternion rot, PhotonPlayer photonPlayer)
	{
		Transform trans = myPlayer.GetComponent<Transform> ();

		trans.position = pos;
		trans.rotation = rot;

		myPlayer._eventMgr.Raise (new Events.Char.RespwanEvent ());
	}

	[RPC]
	void SpwanWorldPlayerRPC (Vector3 pos, Quaternion rot, PhotonPlayer p)
	{
		Transform trans = myPlayer.GetComponent<Transform> ();

		trans.position = pos;
		trans.rotation = rot;

		myPlayer._eventMgr.Raise (new Events.Char.RespwanEvent ());
	}
}
