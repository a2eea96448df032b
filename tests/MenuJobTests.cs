// The six menu jobs of the start, typed into the console as a player would, checked on what the game produced.
using Events.General;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuJobTests : GameTest
{
    [Fact]
    public void LoginTakesANameOfThreeLettersOrMore()
    {
        // "Al" has two letters, one short of the minimum of three, so login stops at the info
        // message and never connects.
        Run("type UI/Login/UserName Al", "click UI/Login/Accept", "frames 1");
        Assert.Equal("Please enter at least 3 characters", InfoBox());
        Assert.False(PhotonNetwork.connected);

        // LogIn from the test base logs in properly; the checks below expect the login panel
        // hidden, a connection, and the MainMenu scene with its menu shown.
        LogIn();
        Assert.False(Login.inst.gameObject.activeSelf);
        Assert.Equal("Alice", PhotonNetwork.player.name);
        Assert.True(PhotonNetwork.connected);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(UIManager.inst._mainMenu.gameObject.activeSelf);
        Assert.Equal("Login successful", InfoBox());
    }

    [Fact]
    public void CreateGameMakesARoomWithTheMenusProperties()
    {
        LogIn();
        // Create is refused first for the empty name and then, once a name is typed, for the
        // missing map.
        Run("click UI/MainMenu/CreateGame", "click UI/CreateGame/Create", "frames 1");
        Assert.Equal("Gamename to short", InfoBox());
        Run("type UI/CreateGame/GameName Arena", "frames 1", "click UI/CreateGame/Create", "frames 1");
        Assert.Equal("Please select a Map", InfoBox());

        // Each typed count is corrected in the field a frame later: 7 shows as 8, −5 rises to 2
        // and 31 falls to 20, the two bounds.
        Run("type UI/CreateGame/MaxPlayers 7", "frames 1");
        Assert.Equal("8", TextOf("UI/CreateGame/MaxPlayers"));
        Run("type UI/CreateGame/MaxPlayers -5", "frames 1");
        Assert.Equal("2", TextOf("UI/CreateGame/MaxPlayers"));
        Run("type UI/CreateGame/MaxPlayers 31", "frames 1");
        Assert.Equal("20", TextOf("UI/CreateGame/MaxPlayers"));

        // The room takes the last corrected count, 20, as maxPlayers; two frames pass before the
        // room is read.
        Run("click UI/CreateGame/Maps/Test", "click UI/CreateGame/Modes/TeamDeathmatch", "click UI/CreateGame/Create", "frames 2");
        Room room = PhotonNetwork.room;
        Assert.Equal("Arena", room.name);
        Assert.Equal(20, room.maxPlayers);
        ExitGames.Client.Photon.Hashtable p = room.customProperties;
        // The properties are boxed, so each must be stored as the exact type compared here: ints
        // for RS, BS, GM, MCA, MCS and MCR, and a float for TTSR.
        Assert.Equal(0, p["RS"]);
        Assert.Equal(0, p["BS"]);
        Assert.Equal("Map name here", p["MN"]);
        Assert.Equal((int)GamemodeType.TeamDeathmatch, p["GM"]);
        Assert.Equal(2, p["MCA"]);
        Assert.Equal(1, p["MCS"]);
        Assert.Equal(1, p["MCR"]);
        Assert.Equal(20f, p["TTSR"]);
        Assert.Equal(2, room.GetAllowedClassCount(FPS.Class.Assault));
        Assert.Equal(int.MaxValue, room.GetAllowedClassCount(FPS.Class.Rifleman));
    }

    [Fact]
    public void BrowserListsAnOpenRoomAndJoinsIt()
    {
        LogIn();
        // The room command makes Bunker for six players, so the browser row reads its name, NO MAP
        // and 0/6.
        Run("room Bunker 6", "click UI/MainMenu/Browse", "frames 2");
        Assert.Equal("Bunker", TextAt("UI/ServerBrowser/Rows/ServerInfo(Clone)/Name"));
        Assert.Equal("NO MAP", TextAt("UI/ServerBrowser/Rows/ServerInfo(Clone)/Map"));
        Assert.Equal("0/6", TextAt("UI/ServerBrowser/Rows/ServerInfo(Clone)/Players"));

        Run("click UI/ServerBrowser/Rows/ServerInfo(Clone)", "click UI/ServerBrowser/Join", "frames 2");
        Assert.Equal("Bunker", PhotonNetwork.room.name);
        Assert.False(GameConsole.FindPath("UI/ServerBrowser").activeSelf);
    }

    [Fact]
    public void OptionsKeepTheSliderValues()
    {
        int raised = 0;
        LogIn();
        // The listener is added before the options open, so every event during the test counts,
        // and exactly one must have been raised once Back is clicked.
        GameMaster.inst.eventManager.AddListener<SettingsChangedEvent>(e => raised++);
        Run("click UI/MainMenu/Options", "frames 1");
        // The labels show the slider value times 100: 0.7 reads 70 and 0.25 reads 25.
        Assert.Equal("10", TextAt("UI/Options/Sensitivity/Value"));
        Assert.Equal("100", TextAt("UI/Options/Volume/Value"));
        Run("call UI/Options/Sensitivity/Slider Slider.set_value 0.7", "call UI/Options/Volume/Slider Slider.set_value 0.25", "frames 1");
        Assert.Equal("70", TextAt("UI/Options/Sensitivity/Value"));
        Assert.Equal("25", TextAt("UI/Options/Volume/Value"));

        Run("click UI/Options/Back", "frames 1");
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("MouseSensivty"));
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("Volume"));
        Assert.Equal(1, raised);
    }

    [Fact]
    public void KeyBindingTakesThePressedKey()
    {
        LogIn();
        // The key sent a frame after the binding button is clicked, UpArrow, must become the
        // forward key in InputCustom and be stored under forward as its int KeyCode after Back.
        Run("click UI/MainMenu/Options", "click UI/Options/InputTab", "frames 2",
            "click UI/Options/Input/Keys/KeySetting(Clone)/Button", "frames 1", "key UpArrow", "frames 1");
        Assert.Equal(KeyCode.UpArrow, InputCustom.inst.GetKey(InputCustom.KeyAction.forward));

        Run("click UI/Options/Back", "frames 1");
        Assert.Equal((int)KeyCode.UpArrow, PlayerPrefs.GetInt("forward"));
    }

    [Fact]
    public void QuitButtonEndsTheProgram()
    {
        LogIn();
        // No frames follow the click, so the quit request must be set by the click itself.
        Run("click UI/MainMenu/Quit");
        Assert.True(Engine.QuitRequested);
    }
}
