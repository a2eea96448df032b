/*
 * Runs the bot population from the master client. It creates networked bots up to a cap, gives
 * each a side, class and free name, places them at a capture area their side holds, and respawns
 * them after a death or at round start. The bot list is kept only on whichever client is master,
 * and it is rebuilt from the scene when the master changes. The in-game menu buttons add and
 * remove bots. A removal is announced to all clients through an RPC and a static event, and then
 * followed by a delayed refresh of the character list. RandomNames supplies the pool of bot names.
 */
using System.Collections;
using System.Collections.Generic;
using Events;
using UnityEngine;

public class AIMgr : Photon.MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one held here.
    /// </summary>
    public static AIMgr inst;

    /// <summary>
    /// CreateAI checks this cap against the bots in _aiList, not against all characters. With the
    /// default of 14 and 14 names in RandomNames, each bot can get a distinct name.
    /// </summary>
    public int maxAiCount = 14;

    /// <summary>
    /// Filled only while this client is master, either by CreateAI or by the rebuild in
    /// OnMasterClientSwitched. On other clients it stays empty.
    /// </summary>
    public List<AI.AIController> _aiList = new List<AI.AIController>();

    RandomNames _randomNames = new RandomNames();

    /// <summary>
    /// Raised on every client by the OnAiRemoved RPC after a bot is destroyed.
    /// </summary>
    public static event System.Action aiRemovedEvent;

    #region MonoBeahviour CallBacks
    void Awake()
    {
        inst = this;
    }

    /// <summary>
    /// UIIngameMenu.inst and GameMaster.inst must exist before this component is enabled. OnDisable
    /// removes the same four listeners.
    /// </summary>
    void OnEnable()
    {
        UIIngameMenu.inst._masterClientButtons._AddbotButton.onClick.AddListener(CreateRandomAiForLesserSide);
        UIIngameMenu.inst._masterClientButtons._RemoveBotButton.onClick.AddListener(RemoveRandomAiForGreaterSide);
        GameMaster.inst.eventManager.AddListener<Events.Game.CharKilledEvent>(OnCharKilled);
        GameMaster.inst.eventManager.AddListener<Events.Game.GameStatusChanged>(OnGamestatusChanged);
    }

    void OnDisable()
    {
        GameMaster.inst.eventManager.RemoveListener<Events.Game.CharKilledEvent>(OnCharKilled);
        GameMaster.inst.eventManager.RemoveListener<Events.Game.GameStatusChanged>(OnGamestatusChanged);
        UIIngameMenu.inst._masterClientButtons._AddbotButton.onClick.RemoveListener(CreateRandomAiForLesserSide);
        UIIngameMenu.inst._masterClientButtons._RemoveBotButton.onClick.RemoveListener(RemoveRandomAiForGreaterSide);
    }

    void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        // Only the new master adopts the bots. The list is rebuilt from every Character in the
        // scene that is an AIController, and each one is told that the master changed.
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("MASTER CHANGED");
            _aiList.Clear();        
            Character[] _chars = FindObjectsOfType<Character>();

            for (int i = 0; i < _chars.Length; i++)
            {
                AI.AIController newAi = _chars[i] as AI.AIController;
                if(newAi)
                {
                    newAi.SetScriptsMasterChanged();
                    _aiList.Add(newAi);
                }
            }
        }
    }
    #endregion

    #region Public Methods

    public void CreateRandomAiForLesserSide()
    {
        // A roll below 0.2, about one in five, gives Assault; any other roll gives Rifleman.
        float rndClass = Random.Range(0f, 1f);
        FPS.Class newClass = FPS.Class.Rifleman;
        if (rndClass < 0.2)
        {
            newClass = FPS.Class.Assault;
        }

        FPS.Side newSide = FPS.Side.Axis;
        int axisCount = CharacterManager.inst.GetCharsCount(FPS.Side.Axis);
        int alliesCount = CharacterManager.inst.GetCharsCount(FPS.Side.Allies);

        // The counts include every character on a side, humans too. Example: Axis 3 and Allies 2
        // gives Allies, while a tie of 2 and 2 gives Axis.
        if (axisCount > alliesCount)
        {
            newSide = FPS.Side.Allies;
        }
        else
        {
            newSide = FPS.Side.Axis;
        }

        // CreateAI returns silently when this client is not master or the cap is reached.
        // Comparing the list size before and after tells whether a bot was really made and the
        // message should show.
        int aiCount = _aiList.Count;
        CreateAI(newSide, newClass);
        if (_aiList.Count > aiCount)
        {
            UIManager.inst._infoBox.SpwanMessage("AI created " + newSide.ToString());
        }
    }
    public void RemoveRandomAiForGreaterSide()
    {
        if (PhotonNetwork.isMasterClient && _aiList.Count > 0)
        {
            // The bot removed is the first entry in the list, the earliest added of those still
            // listed.
            PhotonNetwork.Destroy(_aiList[0].gameObject);

            if (_aiList.Contains(_aiList[0]))
            {
                _aiList.RemoveAt(0);
            }

            // Every client raises aiRemovedEvent, and every client then rebuilds its character
            // list a few frames later, after the destroy has taken effect.
            photonView.RPC("OnAiRemoved", PhotonTargets.All);
            CharacterManager.inst.UpdateCharListDelayedNET();          
        }
    }

    public void CreateAI(FPS.Side side, FPS.Class Class)
    {
        if (!PhotonNetwork.isMasterClient)
        {
            return;
        }

        if (_aiList.Count >= maxAiCount)
        {
            return;
        }

        // The bot is created as a room scene object at the origin; its real position is set later
        // by SpwanAINET.
        GameObject go = PhotonNetwork.InstantiateSceneObject("ai", Vector3.zero, Quaternion.identity, 0, null);
        AI.AIController ai = go.GetComponent<AI.AIController>();
        // Side, class and name are sent as buffered RPCs so that late joiners receive them. The
        // side is set before FindSpwanTr, which reads _mySide.
        ai.SetSideNET(side);
        ai.SetClassNET(Class);
        ai.SetNameNET(GetUnusedRandomName());

        _aiList.Add(ai);
        // Position Ai; while its side holds no area the bot waits for the next round start.
        Transform _spwanTr = FindSpwanTr(ai);
        if (_spwanTr)
        {
            StartCoroutine(SpwanAINET(ai, _spwanTr.position, _spwanTr.rotation, 0.5f));
        }
    }

    /// <summary>
    /// Moves the bot to pos and rot after the delay, then raises RespwanEvent on the bot's own
    /// event manager. Character.OnRespwan handles that event by restoring health and marking the
    /// bot alive.
    /// </summary>
    public IEnumerator SpwanAINET(AI.AIController ai, Vector3 pos, Quaternion rot, float delay)
    {
        yield return new WaitForSeconds(delay);

        // Checked again after the wait because the master may have changed or the bot been
        // removed meanwhile.
        if (PhotonNetwork.isMasterClient && ai)
        {
            ai.transform.position = pos;
            ai.transform.rotation = rot;
            ai._eventMgr.Raise(new Events.Char.RespwanEvent());
        }
    }

    /// <summary>
    /// Returns the first pool name that no listed bot has as its _name; a name changed by a
    /// collision suffix no longer matches. If every name is taken, the first name is reused and
    /// SetNameRPC then appends a suffix to it.
    /// </summary>
    string GetUnusedRandomName()
    {
        foreach(string name in _randomNames.Names)
        {
            bool nameIsNew = true;
            foreach (AI.AIController ai in _aiList)
            {
                if (ai._name == name) { nameIsNew = false; }
            }
            if (nameIsNew)
            {
                return name;
            }
        }

        return _randomNames.Names[0];
    } 
    #endregion

    #region Private Methods

    /// <summary>
    /// Spawns at a random area held by the bot's side; returns null when there is no such area or
    /// game mode, and the bot is then not spawned.
    /// </summary>
    Transform FindSpwanTr(AI.AIController forAi)
    {
        GamemodeObj gm = GamemodeManager.CurrentGamemode as GamemodeObj;
        if (gm)
        {
            CaptureArea area = gm.GetRandomCaptureAreaFromSide(forAi._mySide, false);
            if (area)
            {
                return area.GetRandomSpwanTr();
            }
        }
        return null;
    }

    #endregion

    #region EVENTS

    void OnCharKilled(Events.Game.CharKilledEvent e)
    {
        // This runs on every client, so each one starts the coroutine, but SpwanAINET acts only on
        // the master. The delay is the game mode's respawn time.
        AI.AIController _ai = e.Char as AI.AIController;
        if(_ai)
        {
            Transform _spwanTr = FindSpwanTr(_ai);      
            if (_spwanTr)
            {
                StartCoroutine(SpwanAINET(_ai, _spwanTr.position, _spwanTr.rotation, GamemodeManager.CurrentGamemode._respwanTime));
            }
        }
    }

	void OnGamestatusChanged(Events.Game.GameStatusChanged e)
    {
		// At round start each listed bot respawns after its own random delay between 0.2 and 3
		// seconds, so they do not all appear in the same frame.
		if(e._actStatus == FPS.GameStatus.RoundStarted)
        {
            foreach(AI.AIController ai in _aiList)
            {
                Transform _spwanTr = FindSpwanTr(ai);
                if (_spwanTr)
                {
                    StartCoroutine(SpwanAINET(ai, _spwanTr.position, _spwanTr.rotation,Random.Range(0.2f,3f)));
                }
            }
        }
    }
    #endregion

    #region RPC Methods

    /// <summary>
    /// Sent to all clients by RemoveRandomAiForGreaterSide. It fires the static event only when the
    /// event has subscribers.
    /// </summary>
    [RPC]
    void OnAiRemoved()
    {
        if(aiRemovedEvent != null)
        {
            aiRemovedEvent();
        }
    }

    #endregion
}

/// <summary>
/// Fixed pool of 14 bot names. The constructor appends (AI) to each one, so Fred becomes Fred(AI).
/// </summary>
public class RandomNames
{
    public List<string> Names = new List<string>();

    public RandomNames()
    {
        Names.Add("Franz");
        Names.Add("Jhon");
        Names.Add("HomeBoy");
        Names.Add("Fred");
        Names.Add("Rambo");
        Names.Add("Rodriguez");
        Names.Add("FreshRider");
        Names.Add("DirtyHarry");
        Names.Add("FruitFreak");
        Names.Add("LowRider");
        Names.Add("Charlie");
        Names.Add("Fart");
        Names.Add("Anton");
        Names.Add("Rino");

        for(int i = 0; i < Names.Count; i++)
        {
            Names[i] += "(AI)";
        }
    }

    
}
