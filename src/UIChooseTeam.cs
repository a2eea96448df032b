/*
 * Shows the team-selection panel with per-side player counts and switches the local player's side
 * over the network. Each frame it tallies characters by side and prints each count against half
 * the room's maximum. Opening the panel while the player is alive is refused with a message. After
 * a side is picked, a dead player is moved on to the in-game menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIChooseTeam : UISubManager
{

    public Text alliesPlayerText;
    public Text axisPlayerText;

    private int axisPlayerCount;
    private int alliesPlayerCount;


    protected override void Start()
    {
        base.Start();
        Draw(false);
    }
    void Update()
    {
        UpdatePlayerText();

    }

    private void UpdatePlayerText()
    {
        if (!PhotonNetwork.inRoom)
            return;

        if (CharacterManager.charsInGame.Length <= 0)
            return;

        axisPlayerCount = 0;
        alliesPlayerCount = 0;

       foreach (var c in CharacterManager.charsInGame)
        {
            if (c._mySide == FPS.Side.Allies)
                alliesPlayerCount += 1;
            else if (c._mySide == FPS.Side.Axis)
                axisPlayerCount += 1;
        }

        int maxPlayers = PhotonNetwork.room.maxPlayers;

        // Integer division halves the maximum: a room of 10 shows "3/5", and a maximum of 7 shows
        // "/3".
        alliesPlayerText.text = alliesPlayerCount + "/" + maxPlayers / 2;
        axisPlayerText.text = axisPlayerCount + "/" + maxPlayers / 2;
    }


    public override void Draw(bool show)
    {
        if (!show)
        {
            base.Draw(show);
            return;
        }

        if(!player.isAlive && show)
            base.Draw(show);
        else if(show)
            UIManager.inst._infoBox.SpwanMessage("Cant change Team while alive! Do something heroic!");
    }
   
    public void OnAxisButton()
    {
        player.SetSideNET(FPS.Side.Axis);
        OnTeamChosen();
    }



    public void OnAlliesButton()
    {
        player.SetSideNET(FPS.Side.Allies);
        OnTeamChosen();
    }

    private void OnTeamChosen()
    {
        if (!player.isAlive)
        {
            Draw(false);
            UIManager.inst._inGameMenu.Draw(true);
        }
    }
}
