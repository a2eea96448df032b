/*
 * Collects room settings from the create-game panel and opens a Photon room with them. Each frame
 * it reads the name and player-count fields. Once the count field loses focus, the count is
 * brought to an even number between 2 and maxPossiblePlayer. It also highlights the MapButton
 * whose scene matches NetworkManager's selected scene. The create button requires a name and a
 * selected map, then builds the room's custom properties and hides the panel; these properties
 * include the per-class limits that UIChooseClass reads back.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UI;

public class UICreateGameMenu : UISubManager
{
    public InputField gameNameInputField;
    public InputField maxPlayerInputField;
    public GamemodeType selectedGamemode;

    public int maxPossiblePlayer = 20;

    private MapButton[] _mapButtons;


    private string roomName;
    private int playerMaximum;
    private string sceneName;

    protected override void Awake()
    {
        base.Awake();
        _mapButtons = GetComponentsInChildren<MapButton>();
    }

    protected override void Start()
    {
        base.Start();
        // Index 2 is cast straight to GamemodeType, so the starting mode depends on that enum's
        // order.
        SetGameMode(2);
        Draw(false);
    }


    void Update()
    {
        roomName = gameNameInputField.text;
        int parsedMaximum;
        // A failed parse, such as an empty field, leaves playerMaximum at its previous value.
        if (int.TryParse(maxPlayerInputField.text, out parsedMaximum))
            playerMaximum = parsedMaximum;

        // Typing 7 and leaving the field gives 8. The cap below applies even while typing, so 25
        // becomes 20 at once.
        if (!maxPlayerInputField.isFocused && playerMaximum % 2 > 0)//easy it is cheking for unpaired numbers and then adding 1 to the count
        {
            playerMaximum = playerMaximum + 1;
            maxPlayerInputField.text = playerMaximum.ToString();
        }

        if (playerMaximum > maxPossiblePlayer)
        {
            playerMaximum = maxPossiblePlayer;
            maxPlayerInputField.text = playerMaximum.ToString();
        }
        // An empty field or a count under two, once the field loses focus, becomes two, one a team.
        else if (!maxPlayerInputField.isFocused && playerMaximum < 2)
        {
            playerMaximum = 2;
            maxPlayerInputField.text = playerMaximum.ToString();
        }

        foreach (var b in _mapButtons)
        {
            if (NetworkManager.inst.sceneToLoad == b._sceneToLoad)
            {
                b.highlightImage.enabled = true;
            }
            else
                b.highlightImage.enabled = false;
        }
    }

    public void OnBackButton()
    {
        Draw(false);
    }
    public void SetGameMode(int i)
    {
        selectedGamemode = (GamemodeType)i;
    }

    public void OnCreateButton()
    {
        bool canCreateGame = true;
        // Only the first failing check shows a message.
        if (roomName == null || roomName == string.Empty)
        {
            canCreateGame = false;
            UIManager.inst._infoBox.SpwanMessage("Gamename to short");
        }
        else if (NetworkManager.inst.sceneToLoad == null || NetworkManager.inst.sceneToLoad == string.Empty)
        {
            canCreateGame = false;
            UIManager.inst._infoBox.SpwanMessage("Please select a Map");
        }

        if (canCreateGame)
        {
            CreateRoom();
            Draw(false);
        }
    }

    void CreateRoom()
    {
        // The byte cast keeps only the low 8 bits. The clamps above keep the value from 2 to 20.
        RoomOptions roomOptions = new RoomOptions() { maxPlayers = (byte)playerMaximum };

        //CUSTOM ROOM PROPERTIES
        roomOptions.customRoomProperties = new ExitGames.Client.Photon.Hashtable();
        roomOptions.customRoomProperties.Add("RS", 0);
        roomOptions.customRoomProperties.Add("BS", 0);
        roomOptions.customRoomProperties.Add("MN", "Map name here");
        // GM holds the game mode as an int; only MN and GM are exposed to the lobby below.
        roomOptions.customRoomProperties.Add("GM", (int)selectedGamemode);

        SetMaxClasesAllowed(playerMaximum, roomOptions);

        roomOptions.customRoomProperties.Add("TTSR", 20f);

        //Make custom room properties VISABLE FOR THE CLIENTS BROWSER
        roomOptions.customRoomPropertiesForLobby = new string[] { "MN", "GM" };

        PhotonNetwork.CreateRoom(roomName, roomOptions, TypedLobby.Default);
    }

    private void SetMaxClasesAllowed(int playerMax, RoomOptions roomOpt)
    {
        int ps = playerMax / 2;
        // Fixed limits stored under MCA, MCS and MCR, which UIChooseClass reads into _maxAssault,
        // _maxSupport and _maxRecon.
        roomOpt.customRoomProperties.Add("MCA", 2);
        roomOpt.customRoomProperties.Add("MCS", 1);
        roomOpt.customRoomProperties.Add("MCR", 1);
    }
}
