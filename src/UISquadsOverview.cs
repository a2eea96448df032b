/*
 * Squad selection panel: shown for a dead player, it activates the UISquad column for each squad
 * type SquadManager lists for the player's side; shown for a living player, it hides every column
 * and posts a message to the info box. Columns are found once in Awake, inactive ones included.
 */
using UnityEngine;

public class UISquadsOverview : UISubManager {

    private UISquad[] _squads;

    protected override void Awake()
    {
        base.Awake();
        _squads = GetComponentsInChildren<UISquad>(true);
    }

    protected override void Start()
    {
        base.Start();
        Draw(false);
    }



    void OnLevelWasLoaded(int level)
    {
    }

    public override void Draw(bool show)
    {
        base.Draw(show);

     


        if (show)
        {
            if (!player.isAlive)
            { 
                DrawSquadOverview();
            }
            else
            {
                HideAllSquadUIs();
                UIManager.inst._infoBox.SpwanMessage("Can't change Squad while alive!");
            }
        }
    }

    private void DrawSquadOverview()
    {
        // Returns without changes when no SquadManager exists or no player has been assigned.
        if (SquadManager.inst == null || !player)
            return;

        foreach(var s in SquadManager.inst._squadsDict[player._mySide])
        {
            UISquad tempUI = null;
            foreach(var ui in _squads)
            {
                // If several columns share a type, the last match is the one activated.
                if(ui._squadType == s._type)
                {
                    tempUI = ui;
                }
            }
            if (tempUI != null)
            {
                tempUI.gameObject.SetActive(true);
            }
        }
    }

    private void HideAllSquadUIs()
    {
        foreach(var ui in _squads)
        {
            ui.gameObject.SetActive(false);
        }
    }

    public UISquad.SquadButton GetUISquad(Vector2 id)
    {
        foreach (var ui in _squads)
        {
            // Picks the column by the x part of the slot id, then the button inside it by the full
            // id.
            if(ui._idX == id.x)
            {
                return ui.GetSquadButton(id);
            }
        }
        return null;
    }
}
