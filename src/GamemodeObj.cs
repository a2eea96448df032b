/*
 * Objective mode: the two teams score points for capturable areas they hold, and the round ends
 * when either score reaches _maxPoints. Scores live in the Photon room properties "RS" for Axis
 * and "BS" for Allies. The master client publishes the point limit as "MP" at setup and resets
 * scores, areas and round time on restart. The area queries share one list, so each query's result
 * is only valid until the next query.
 */
using UnityEngine;
using System.Collections.Generic;
using FPS;
using ExitGames.Client.Photon;

public class GamemodeObj : GamemodeBase {

	/// <summary>
	/// Filled in Awake from the CaptureArea components under this object.
	/// </summary>
	public CaptureArea[] captureAreas;
	
	//Objective mode
	public int _maxPoints = 500;
	public float _pointsRate = 4;
	
	public override GamemodeType GetGamemodeType ()
	{
		return GamemodeType.Objective;
	}
	
	void Awake()
	{
		captureAreas = GetComponentsInChildren<CaptureArea>();
	}

	public override void OnSetup()
	{
		// The base call activates the object and restarts round time before the point limit is
		// published.
		base.OnSetup();
		
		if(PhotonNetwork.isMasterClient)
		{
			Hashtable roomProperties = new Hashtable();
			roomProperties.Add("MP", _maxPoints);
			PhotonNetwork.room.SetCustomProperties(roomProperties);
		}
		
	}

	public override void RestartRound()
	{
		base.RestartRound();

		if(PhotonNetwork.isMasterClient)
		{
			// A score is reset only if it already exists; an absent key means the score is read as
			// zero anyway.
			if(PhotonNetwork.room.customProperties.ContainsKey("RS"))
			{
				Hashtable roomProperties = new Hashtable();
				roomProperties.Add("RS", 0);
				PhotonNetwork.room.SetCustomProperties(roomProperties);
			}
			
			if(PhotonNetwork.room.customProperties.ContainsKey("BS"))
			{
				Hashtable roomProperties = new Hashtable();
				roomProperties.Add("BS", 0);
				PhotonNetwork.room.SetCustomProperties(roomProperties);
			}
			// Only areas flagged capturable are reset to neutral.
			foreach(CaptureArea area in GetCatpurebleAreasAll(true))
			{
				area.SetNeutralNet();
			}
			ResetRoundTime();
		}

	}
	
	/// <summary>
	/// Each capturable area a team owns adds one point per call; example: Axis holds 2 areas and
	/// "RS" is 10, so "RS" becomes 12.
	/// </summary>
	public void CountPoints()
	{
		int axisAreaCount = GetCaptureAreasFromSide(Side.Axis,true).Count;
		int alliesAreaCount = GetCaptureAreasFromSide(Side.Allies,true).Count;
		int alliesPoints =alliesAreaCount ;
		int axisPoints = axisAreaCount  ;

		AdjustTeamPointsNET(Side.Axis,axisPoints);
		AdjustTeamPointsNET(Side.Allies,alliesPoints);
		
	}
	
	/// <summary>
	/// Read-modify-write on the room's score: Allies use "BS" and Axis uses "RS".
	/// </summary>
	private void AdjustTeamPointsNET(Side side,int delta)
	{
		string propertyName = string.Empty;
		if(side == Side.Allies)
			propertyName = "BS";
		else if(side == Side.Axis)
			propertyName = "RS";

		Hashtable roomProperties = new Hashtable();
		// If the key is absent, delta itself becomes the first value.
		roomProperties.Add(propertyName, delta);
		
		if(PhotonNetwork.room.customProperties.ContainsKey(propertyName))
		{
			// The sum comes from this client's copy of the room properties.
			int newValue = (int) PhotonNetwork.room.customProperties[propertyName] + delta;
			roomProperties[propertyName] = newValue;
		}
		
		
		PhotonNetwork.room.SetCustomProperties(roomProperties);
	}


	/// <summary>
	/// Returns 0 when the team's score key has not been set yet.
	/// </summary>
	public int GetTeamPoints(Side side)
	{
		int ret = 0;
		
		string propertyName = string.Empty;
		if(side == Side.Allies)
			propertyName = "BS";
		else if(side == Side.Axis)
			propertyName = "RS";
		
		if(PhotonNetwork.room.customProperties.ContainsKey(propertyName))
		{
			ret = (int) PhotonNetwork.room.customProperties[propertyName];
		}
		return ret;
	}

	public override bool IsRoundFinished()
	{
		int rPoints = 0;
		int bPoints = 0;
		if(PhotonNetwork.room.customProperties.ContainsKey("RS"))
		{
			rPoints = (int) PhotonNetwork.room.customProperties["RS"];
		}
		if(PhotonNetwork.room.customProperties.ContainsKey("BS"))
		{
			bPoints = (int) PhotonNetwork.room.customProperties["BS"];
		}
		
		// Example with _maxPoints 500: "BS" 500 and "RS" 320 end the round; 499 and 320 do not.
		if(bPoints >= _maxPoints || rPoints >= _maxPoints)
			return true;
		
		return false;
	}

	/// <summary>
	/// Every query below clears and refills this one list, so a caller that keeps a result must
	/// copy it before the next query.
	/// </summary>
	List<CaptureArea> tempCaptureAreaList = new List<CaptureArea>();
	/// <summary>
	/// With onlyCaptureble true, areas whose isCaptureble is false are skipped even when the side
	/// owns them.
	/// </summary>
	public List<CaptureArea> GetCaptureAreasFromSide(Side side,bool onlyCaptureble = false)
	{
		tempCaptureAreaList.Clear();
		foreach(CaptureArea ca in captureAreas)
		{
			if(ca.ownedBy == side)
			{
				if(onlyCaptureble)
				{
					if(ca.isCaptureble)
					{
						tempCaptureAreaList.Add(ca);
					}
				}
				else
				{
					tempCaptureAreaList.Add(ca);
				}
			}
		}
		return tempCaptureAreaList;
	}

	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so any index 0..Count-1 can be
	/// picked; returns null when no area matches.
	/// </summary>
	public CaptureArea GetRandomCaptureAreaFromSide(Side side,bool onlyCaptureble = false)
	{
		List<CaptureArea> caList = GetCaptureAreasFromSide(side,onlyCaptureble);
		if(caList.Count > 0)
			return caList[Random.Range(0,caList.Count)];
		
		return null;
	}
	
	/// <summary>
	/// Takes every capturable area whose owner is anything other than myside.
	/// </summary>
	public List<CaptureArea> GetCatpurebleAreasFromEnemy(Side myside)
	{
		tempCaptureAreaList.Clear();
		foreach(CaptureArea ca in captureAreas)
		{
			if(ca.ownedBy != myside && ca.isCaptureble)
			{
				tempCaptureAreaList.Add(ca);
			}
		}
		return tempCaptureAreaList;
	}

	public List<CaptureArea> GetCatpurebleAreasAll(bool onlyCaptureble = false)
	{
		tempCaptureAreaList.Clear();
		foreach(CaptureArea ca in captureAreas)
		{
			if(onlyCaptureble)
			{
				if(ca.isCaptureble)
				{
					tempCaptureAreaList.Add(ca);
				}
			}
			else
			{
				tempCaptureAreaList.Add(ca);
			}
		}
		return tempCaptureAreaList;
	}

}
