/*
 * Keeps a list of squads for each side and assigns characters to squads through Photon. Awake
 * creates empty lists for Axis and Allies. Start gives each side a rifle squad with id 1, plus a
 * support squad with id 2 when the room allows more than 8 players. An assignment request goes to
 * every client, but only the master client acts on it. It does nothing if a character on that side
 * already has the requested squad id; otherwise it sets the id on the named character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FPS;

public class Squad
{
    public Squad(int id, SquadType type)
    {
        _id = id;
        _type = type;
    }

    public int _id;

    public SquadType _type;
}

public class SquadManager : Photon.MonoBehaviour
{
    public static SquadManager inst;

    public Dictionary<Side, List<Squad>> _squadsDict = new Dictionary<Side, List<Squad>>();

    // Use this for initialization
    private void Awake()
    {
        // The lists are created in Awake so that GetSquadsFromSide works before Start; Start needs
        // a joined room.
        GreateSquadList();
        inst = this;
    }

    private void Start()
    {
        GreateSquads(PhotonNetwork.room.maxPlayers);
        Debug.Log(_squadsDict[Side.Axis].Count);
    }

    private void GreateSquadList()
    {
        _squadsDict.Add(Side.Axis, new List<Squad>());
        _squadsDict.Add(Side.Allies, new List<Squad>());
    }

    private void GreateSquads(int maxPlayers)
    {
        _squadsDict[Side.Axis].Add(new Squad(1, SquadType.RifleSquad));
        _squadsDict[Side.Allies].Add(new Squad(1, SquadType.RifleSquad));

        // For example, maxPlayers 8 gives one squad per side, and 10 gives two.
        if (maxPlayers > 8)
        {
            _squadsDict[Side.Axis].Add(new Squad(2, SquadType.SupportSquad));
            _squadsDict[Side.Allies].Add(new Squad(2, SquadType.SupportSquad));
        }
    }

    public List<Squad> GetSquadsFromSide(Side from)
    {
        if (_squadsDict.ContainsKey(from))
        {
            return _squadsDict[from];
        }
        // Sides other than Axis and Allies get null.
        return null;
    }

    public void AssignCharNET(Vector2 squadID, string CharName, Side side)
    {
        photonView.RPC("AssignCharRPC_SERVER", PhotonTargets.All, squadID, CharName, (int)side);
    }

    [RPC]
    private void AssignCharRPC_SERVER(Vector2 newSquadID, string CharName, int side)
    {
        if (!PhotonNetwork.isMasterClient) return;

        Side _side = (Side)side;
        foreach (Character character in CharacterManager.charsInGame)
        {
            if (character._mySide == _side)
            {
                // The squad id is a Vector2, compared for equality.
                if (character._squdID == newSquadID)
                {
                    return;
                }
            }
        }
        CharacterManager.inst.GetChar(CharName).SetSquadIDNET(newSquadID);
    }
}
