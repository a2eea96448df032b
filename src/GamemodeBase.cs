/*
 * Base for game modes, which are enabled by OnSetup and disabled by OnTearDown. Round time is
 * shared through the Photon room property "ST", which the master client sets to PhotonNetwork.time
 * at round start. Every client computes elapsed and remaining time from that value, falling back
 * to time since level load while there is no room or no "ST". Subclasses override the mode type,
 * the end-of-round test and the restart.
 */
using UnityEngine;
using ExitGames.Client.Photon;

/// <summary>
/// The order of these values is the slot index GamemodeManager uses and the int stored in the "GM"
/// room property.
/// </summary>
public enum GamemodeType{
	Deathmatch,
	TeamDeathmatch,
	Objective,
	Sector,
}

public abstract class GamemodeBase : MonoBehaviour {

	/// <summary>
	/// 8*60 gives 480 seconds per round.
	/// </summary>
	public float _totalRoundTime = 8*60;
	public float _respwanTime = 10;

	public virtual void OnSetup()
	{
		gameObject.SetActive(true);
		ResetRoundTime();
	}

	public virtual double GetTimePassed()
	{
		double timePassed = Time.timeSinceLevelLoad;
		if(PhotonNetwork.room != null && PhotonNetwork.room.customProperties.ContainsKey("ST"))
		{
			// Example: "ST" 1000.0 and network time 1090.5 give 90.5 seconds passed on every
			// client.
			timePassed = PhotonNetwork.time - (double)PhotonNetwork.room.customProperties["ST"];
		}
		return timePassed;
	}
	public virtual double GetTimeLeft()
	{
		double timeLeft = 0;
		// This is not clamped, so it goes negative after time runs out: 480 - 500 gives -20.
		timeLeft = _totalRoundTime - GetTimePassed();
		return timeLeft;
	}
	public virtual void OnTearDown()
	{
		gameObject.SetActive(false);
	}
	
	public virtual GamemodeType GetGamemodeType()
	{
		return GamemodeType.Deathmatch;
	}
	
	public virtual bool IsRoundFinished()
	{
		return false;
	}

	public virtual void RestartRound()
	{
	}

	protected void ResetRoundTime()
	{
		// Only the master client writes "ST"; other clients pick up the new start time from the
		// room properties.
		if(PhotonNetwork.isMasterClient)
		{
			Hashtable roomProperties = new Hashtable();
			roomProperties.Add("ST",PhotonNetwork.time);
			PhotonNetwork.room.SetCustomProperties(roomProperties);
		}
	}
	
	
}
