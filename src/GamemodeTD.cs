/*
 * Team deathmatch mode: the round ends when the shared round time runs out, and players spawn at
 * random points of their own side. Spawn points are gathered from child SpwanPoint components in
 * OnSetup, so GetRandomSpwanPoint depends on setup having run.
 */
using UnityEngine;
using System.Collections.Generic;
using FPS;

public class GamemodeTD : GamemodeBase {

	public SpwanPoint[] spwanPoints;
	
	public override GamemodeType GetGamemodeType ()
	{
		return GamemodeType.TeamDeathmatch;
	}

	public override void OnSetup()
	{
		base.OnSetup();
		// Collected here, not in Awake, so only a mode that is set up holds spawn points.
		spwanPoints = GetComponentsInChildren<SpwanPoint>();
	}
	public override void RestartRound()
	{
		base.RestartRound();
		// Restarting a round only resets the shared start time "ST".
		ResetRoundTime();
	}
	public override void OnTearDown()
	{
		base.OnTearDown();
	}

	public override bool IsRoundFinished()
	{
		double timePassed = Time.timeSinceLevelLoad;
		if(PhotonNetwork.room != null && PhotonNetwork.room.customProperties.ContainsKey("ST"))
		{
			// Same elapsed-time rule as GetTimePassed: network time minus "ST", or time since
			// level load without a room or "ST".
			timePassed = PhotonNetwork.time - (double)PhotonNetwork.room.customProperties["ST"];
		}
		// Example: with 480 seconds, elapsed 479.9 keeps the round going and 480.0 ends it.
		return timePassed >= _totalRoundTime;
	}

	private List<Vector3> GetSpwanPointList(Side side)
	{
		List<Vector3> ret = new List<Vector3>();
		foreach(SpwanPoint sp in spwanPoints)
		{
			if(sp.side == side)
				ret.Add(sp.transform.position);
		}
		
		return ret;
	}
	
	
	public Vector3 GetRandomSpwanPoint(){
		
		// Uses the local player's side, so the side must have at least one spawn point for the
		// index below to be valid.
		List<Vector3> spwanPoints=  GetSpwanPointList(NetworkManager.inst.myPlayer._mySide);
		// The int overload excludes the upper bound, so the index stays within the list.
		int idx = Random.Range(0,spwanPoints.Count);
		return spwanPoints[idx];
	}
}
