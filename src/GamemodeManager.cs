/*
 * Picks the active game mode and exposes it through a static accessor. In Awake it collects one
 * GamemodeBase child per GamemodeType slot. It then reads the selected mode from the room property
 * "GM" when in a room, otherwise keeping the inspector value. Finally it sets up that mode and
 * tears down the others. Callers reach the mode through CurrentGamemode, which logs and returns
 * null before any manager has woken.
 */
using UnityEngine;
using ExitGames.Client.Photon;
using FPS;

public class GamemodeManager : MonoBehaviour {

	public static GamemodeManager inst;

	public GamemodeType SelectedGameMode;
	private GamemodeBase[] _gamemodes;




	
	/// <summary>
	/// Reads the last manager to run Awake, since Awake overwrites inst.
	/// </summary>
	public static GamemodeBase CurrentGamemode{
		
		get{
			
			if(inst == null)
			{
				Debug.Log("GAMEMODE INSTANCE IS NULL");
				return null;
			}
			return inst.GetCurrentGamemode();
			
			
		}
	}
	

	
	/// <summary>
	/// The order matters: slots must be filled before the selected mode is read, and both must
	/// happen before modes are set up or torn down.
	/// </summary>
	void Awake()
	{
		inst = this;
		//Find Gamemodes
		FindGamemodes();
		//Get CurrentGamemode
		FindCurrentGameMode();
		//Set inital Gamemode
		InitializeSelectedGamemode();

		
	}
	
	
	void Start () {}

	void OnJoinedRoom(){}

	private void FindGamemodes()
	{
		// The array length is the number of enum names, four here, and each slot index matches the
		// enum value.
		_gamemodes = new GamemodeBase[System.Enum.GetNames(typeof(GamemodeType)).Length];
		_gamemodes[0] = GetComponentInChildren<GamemodeD>();
		_gamemodes[1] = GetComponentInChildren<GamemodeTD>();
		_gamemodes[2] = GetComponentInChildren<GamemodeObj>();
		_gamemodes[3] = GetComponentInChildren<GamemodeSector>();
	}

	private void FindCurrentGameMode()
	{
		if(PhotonNetwork.room == null)
			return;
		
		if(PhotonNetwork.room.customProperties.ContainsKey("GM"))
		{
			// The room stores the mode as an int, so it is unboxed to int before casting to the
			// enum; 2 selects Objective.
			SelectedGameMode = (GamemodeType) (int) PhotonNetwork.room.customProperties["GM"];
		}
	}

	private void InitializeSelectedGamemode()
	{
		// Exactly one slot gets OnSetup; each other slot gets OnTearDown, which deactivates its
		// GameObject.
		for(int i=0;i<_gamemodes.Length;i++)
		{
			if(i == (int)SelectedGameMode)
			{
				_gamemodes[i].OnSetup();
			}
			else
			{
				_gamemodes[i].OnTearDown();
			}
		}
	}


	private GamemodeBase GetCurrentGamemode()
	{
		// The array slot for the selected value is what gets returned; each case only casts it to
		// that slot's concrete class.
		GamemodeBase ret = _gamemodes[(int) SelectedGameMode];
		switch((int)SelectedGameMode)
		{
		case 0:
			ret = ret as GamemodeD;
			break;
		case 1:
			ret = ret as GamemodeTD;
			break;
		case 2:
			ret = ret as GamemodeObj;
			break;
		case 3:
			ret = ret as GamemodeSector;
			break;
		}
		
		return ret;
	}

}
