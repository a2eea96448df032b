/*
 * Keeps one persistent UI root that gathers every UISubManager beneath it and can hide all of
 * them, or all but one or several. While enabled it listens for the player init event on the game
 * master's event manager and hands the new player to each sub-manager. The named panel fields are
 * set in the inspector and copied into _uiManagerList at wake.
 */
using System.Collections.Generic;
using Events.Char.Player;
using UnityEngine;
using Random = UnityEngine.Random;


public class UIManager : MonoBehaviour
{

    public static UIManager inst;

    public UISubManager _respwan;
    public UISubManager _mainMenu;

    public UISubManager _inGameMenu;

    public UISubManager _ChooseTeam;
    public UISubManager _ChooseLoadout;
    public UISubManager _LoadoutSlots;
    public HUD_UI _Hud;
    public UIScoreBoard _Scoreboard;
    public UIOptions _uiOptions;
    public LoadOut _Loadout;
    public UIInfoBox _infoBox;
    public UISquadsOverview _uiSquadOverview;


    public UISubManager[] allUIsubManager;




    public List<UISubManager> _uiManagerList = new List<UISubManager>();
    private void Awake()
    {
        // The last UIManager to wake replaces the static instance and destroys the older one with
        // its panels.
        if (inst != null && inst != this)
            Destroy(inst.gameObject);
        inst = this;
        DontDestroyOnLoad(gameObject);
        // Includes inactive children, so panels hidden in the scene are still reached by
        // DisableAll and player init.
        allUIsubManager = GetComponentsInChildren<UISubManager>(true);
        InitUIManagerList();
	}

    void OnEnable()
    {
        // GameMaster.inst must already exist when this enables; OnDisable removes the same handler
        // so a disabled manager stops receiving the event.
        GameMaster.inst.eventManager.AddListener<PlayerInitEvent>(OnPlayerInit);
    }

    void OnDisable()
    {
        GameMaster.inst.eventManager.RemoveListener<PlayerInitEvent>(OnPlayerInit);
    }




    public void DisableAll()
    {
        for (int i = 0; i < allUIsubManager.Length; i++)
        {
            // The null check skips sub-managers destroyed since Awake collected them.
            if (allUIsubManager[i] != null)
                allUIsubManager[i].Draw(false);
        }
    }

    public void DisableAll(UISubManager without)
    {
        for (int i = 0; i < allUIsubManager.Length; i++)
        {
            // Unlike the parameterless overload, this one skips sub-managers whose component is
            // already disabled, so hidden panels are not drawn again.
            if (allUIsubManager[i] != null && allUIsubManager[i] != without && allUIsubManager[i].enabled)
                allUIsubManager[i].Draw(false);
        }
    }

    public void DisableAll(UISubManager[] without)
    {
        bool skip = false;
        for (int i = 0; i < allUIsubManager.Length; i++)
        {
            if (allUIsubManager[i] != null)
            {
                skip = false;
                // skip is reset for each sub-manager, then set if it appears anywhere in the
                // exclusion array; a null entry there matches nothing.
                for (int x = 0; x < without.Length; x++)
                {
                    if (without[x] == allUIsubManager[i])
                        skip = true;
                }

                if (!skip && allUIsubManager[i].enabled)
                    allUIsubManager[i].Draw(false);
            }
        }
    }

    void InitUIManagerList()
    {
        // Fields left unassigned are added as null entries, keeping this order.
        _uiManagerList.Add(_respwan);
        _uiManagerList.Add(_mainMenu);
        _uiManagerList.Add(_inGameMenu);
        _uiManagerList.Add(_ChooseTeam);
        _uiManagerList.Add(_ChooseLoadout);
        _uiManagerList.Add(_Hud);
        _uiManagerList.Add(_Loadout);
        _uiManagerList.Add(_LoadoutSlots);
        _uiManagerList.Add(_Scoreboard);
    }

    void OnPlayerInit(PlayerInitEvent e)
    {
        Debug.Log("OnPlayerInitOnPlayerInitOnPlayerInitOnPlayerInit");
        // Walks allUIsubManager rather than _uiManagerList, so every sub-manager found in Awake
        // gets the player.
        foreach (var ui in allUIsubManager)
        {
            if(ui != null)
                ui.InitializeOnPlayerActive(e.player);
        }
    }
}
