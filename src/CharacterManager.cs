/*
 * Keeps a static snapshot of all Character objects in the scene and answers lookups by name, side
 * and class from it. The snapshot is rebuilt on start, scene load, room join, player join or
 * leave, and character initialization, and also on request through a delayed RPC. Each rebuild
 * fires UpdateCharListEvent. Queries read only the snapshot, so between rebuilds they can be
 * stale.
 */
using System.Collections;
using System.Collections.Generic;
using Events;
using Events.Char;
using FPS;
using UnityEngine;

public class CharacterManager : Photon.MonoBehaviour
{
    #region vars

    /// <summary>
    /// Shared snapshot; after each rebuild charsInGame2 refers to this same array.
    /// </summary>
    public static Character[] charsInGame;
    public Character[] charsInGame2;

    private static CharacterManager _inst;

    #endregion

    #region Events

    public event System.Action UpdateCharListEvent;

    #endregion

    #region Properties

    /// <summary>
    /// Falls back to a scene search when Awake has not run yet. Only an instance found this way is
    /// marked DontDestroyOnLoad.
    /// </summary>
    public static CharacterManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType<CharacterManager>();
                if (_inst != null)
                {
                    DontDestroyOnLoad(_inst.gameObject);
                }
            }
            return _inst;
        }
    }

    #endregion

    #region MonoBehaviour CallBacks

    void Awake()
    {
        _inst = this;
    }

    void OnEnable()
    {
        GameMaster.inst.eventManager.AddListener<CharInitializedEvent>(OnCharInit);
    }

    void OnDisable()
    {
        GameMaster.inst.eventManager.RemoveListener<CharInitializedEvent>(OnCharInit);
    }

    void Start()
    {

        UpdateCharList();
    }

    void OnLevelWasLoaded(int level)
    {
        UpdateCharList();
    }

    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        UpdateCharList();
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        UpdateCharList();
    }

    void OnJoinedRoom()
    {
        UpdateCharList();
    }

    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        if (PhotonNetwork.isMasterClient)
        {
            // Get all player names NETWORKED, so they should be 
            // synced with network buffer for late joins           

            foreach (Character c in charsInGame)
            {
                if (c)
                {
                    // Resending a character's own name does not rename it, because SetNameRPC
                    // skips the character itself when checking for collisions.
                    c.SetNameNET(c._name);
                    c.SetSideNET(c._mySide);
                }
            }
        }       
    }
    #endregion

    #region Public Methods

    public void UpdateCharList()
    {
        charsInGame = FindObjectsOfType<Character>();
        charsInGame2 = charsInGame;        

        if (UpdateCharListEvent != null) { UpdateCharListEvent(); }
    }

    /// <summary>
    /// Returns the first character whose name matches exactly, or null if none does.
    /// </summary>
    public Character GetChar(string name)
    {
        foreach (Character c in charsInGame)
        {
            if (c._name == name)
            {
                return c;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a new list on each call. Dead characters and bots are included, since only _mySide is
    /// checked.
    /// </summary>
    public List<Character> GetChars(Side fromSide)
    {
        List<Character> _chars = new List<Character>();

        foreach (Character c in charsInGame)
        {
            if (c._mySide == fromSide)
            {
                _chars.Add(c);
            }
        }
        return _chars;
    }

    public int GetCharsCount(Side fromeSide)
    {
        return GetChars(fromeSide).Count;
    }

    public int GetCharsCount(Side fromSide, FPS.Class _class)
    {
        List<Character> _chars = new List<Character>();
        List<Character> _charsInSide = GetChars(fromSide);

        foreach (Character c in _charsInSide)
        {
            if (c._myClass == _class) { _chars.Add(c); }
        }

        return _chars.Count;
    }

    public void UpdateCharListDelayedNET()
    {
        photonView.RPC("UpdateCharsRPC", PhotonTargets.All);
    }

    [RPC]
    void UpdateCharsRPC()
    {
        StartCoroutine(StartDelayed(UpdateCharList));
    }

    /// <summary>
    /// Waits three frames before running the action, so objects destroyed just before are no longer
    /// found by the rebuild.
    /// </summary>
    IEnumerator StartDelayed(System.Action action)
    {       
        yield return null;
        yield return null;
        yield return null;
        

        action();        
    }

    void OnCharInit(CharInitializedEvent e)
    {
        UpdateCharList();
    }
    #endregion
}
