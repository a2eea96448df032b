/*
 * Sends two Photon RPCs from the player object: item activation goes to all clients, and muzzle
 * effects go to the other clients.
 */
using UnityEngine;

using Player;

public class PlayerSceneEffectController : Photon.MonoBehaviour
{
    PlayerController playerContr;

    void Awake()
    {
        playerContr = GetComponent<PlayerController>();
    }

    public void SetActiveItemNET(string itemName, bool set)
    {
        // PhotonTargets.All also runs SetActiveItemRPC on the sending client.
        this.photonView.RPC("SetActiveItemRPC", PhotonTargets.All, itemName, set);
    }

    [RPC]
    void SetActiveItemRPC(string itemName, bool set)
    {
    }

    public void PlayMuzzleEffectNET()
    {
        // PhotonTargets.Others skips the sender, so this client does not receive its own call.
        this.photonView.RPC("PlayMuzzleEffectRPC", PhotonTargets.Others);
    }

    [RPC]
    void PlayMuzzleEffectRPC()
    {
    }

    



    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
    }
}
