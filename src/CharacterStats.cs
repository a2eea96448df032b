/*
 * Tracks a character's kill and death counts and keeps them equal on all clients through Photon
 * RPCs.
 */
using UnityEngine;

public class CharacterStats : Photon.MonoBehaviour {   

    #region Properties

    public int killCount { get; private set; }
    public int deathCount { get; private set; }

    #endregion

    #region MonoBehaviour CallBacks

    /// <summary>
    /// Adjustments are not buffered, so a newly joined player is sent the current totals directly.
    /// </summary>
    protected void OnPhotonPlayerConnected(PhotonPlayer joinedPlayer)
    {
        photonView.RPC("SetPlayerStats", joinedPlayer,killCount, deathCount);
    }

    [RPC]
    protected void SetPlayerStats(int killCount, int deathCount)
    {
        this.killCount = killCount;
        this.deathCount = deathCount;
    }

    #endregion  

    #region Public Methods

    public void AdjustPlayerStatsNET(int killCountDelta, int deathCountDelta)
    {
        photonView.RPC("AdjustPlayerStats", PhotonTargets.All, killCountDelta, deathCountDelta);
    }

    /// <summary>
    /// Adds the deltas on each client: (1,0) counts a kill and (0,1) counts a death.
    /// </summary>
    [RPC]
    protected void AdjustPlayerStats(int killCountDelta, int deathCountDelta)
    {
        killCount += killCountDelta;
        deathCount += deathCountDelta;

        Debug.Log("DEATHCOUNT:" + deathCountDelta);
    }

    #endregion


}
