// The level jobs of issue 12 (enter, team, class, squad, in-game menu, chat), typed into the console as a player would.
using FPS;
using Player;
using UnityEngine;
using Xunit;

public class LevelJobTests : GameTest
{
    static PlayerController Me { get { return NetworkManager.inst.myPlayer; } }

    /// <summary>
    /// Runs once for each listed mode.
    /// </summary>
    [Theory]
    [InlineData(GamemodeType.TeamDeathmatch)]
    [InlineData(GamemodeType.Objective)]
    public void EnteringTheLevelSetsUpTheRoomsModeAndStartsTheRound(GamemodeType mode)
    {
        EnterGame(mode);
        Assert.Equal("Test", Application.loadedLevelName);
        Assert.Equal(mode, GamemodeManager.inst.SelectedGameMode);
        // Exactly one mode object may be active under the manager, and it must be the one
        // CurrentGamemode returns.
        GamemodeBase active = Assert.Single(GamemodeManager.inst.GetComponentsInChildren<GamemodeBase>(false));
        Assert.Same(GamemodeManager.CurrentGamemode, active);
        Assert.Equal(mode, active.GetGamemodeType());
        Assert.Equal("Alice", Me._name);
        Assert.True(UIManager.inst._ChooseTeam.gameObject.activeSelf);
        Assert.Equal(GameStatus.RoundStarted, GameMaster.inst.ActGamestatus);
        // Starting the round stores an "ST" key in the room's custom properties.
        Assert.True(PhotonNetwork.room.customProperties.ContainsKey("ST"));
    }

    [Fact]
    public void ChoosingATeamSetsTheSideOutfitAndCounts()
    {
        EnterGame(GamemodeType.Objective);
        Run("click UI/ChooseTeam/Axis", "frames 1");
        Assert.Equal(Side.Axis, Me._mySide);
        CharSceneEffectController.Outfit outfit = Me.GetComponentInChildren<CharSceneEffectController>().GetActOutfit();
        // Some renderer on the player must use the legs mesh of the side's current outfit.
        Assert.Contains(Me.GetComponentsInChildren<SkinnedMeshRenderer>(), r => r.sharedMesh == outfit._meshSettings._legs);
        Assert.True(UIManager.inst._inGameMenu.gameObject.activeSelf);

        Run("click UI/InGameMenu/Team", "frames 1");
        // Counts are shown as players/cap. The player alone on Axis gives 1/5, and the empty
        // Allies side gives 0/5.
        Assert.Equal("1/5", TextAt("UI/ChooseTeam/AxisPlayers"));
        Assert.Equal("0/5", TextAt("UI/ChooseTeam/AlliesPlayers"));
    }

    [Fact]
    public void AClassIsTakenWhileDeadUnderTheSidesCap()
    {
        EnterGame(GamemodeType.Objective);
        Run("click UI/ChooseTeam/Axis", "click UI/InGameMenu/Class", "click UI/ChooseClass/Assault", "frames 2");
        Assert.Equal(Class.Assault, Me._myClass);
        // The class label appends the side's count and cap: one of two Assault slots taken.
        Assert.Equal("Assault1/2", TextAt("UI/ChooseClass/Assault/Text"));
    }

    [Fact]
    public void ACappedClassIsRefusedAtTheCapButCommandNever()
    {
        EnterGame(GamemodeType.Objective);
        // Two Axis bots of the Recon and Command classes are added before the player asks for
        // Recon.
        Run("click UI/ChooseTeam/Axis", "call AIMgr AIMgr.CreateAI Axis Recon", "call AIMgr AIMgr.CreateAI Axis Command", "frames 2",
            "click UI/InGameMenu/Class", "click UI/ChooseClass/Recon", "frames 1");
        // The refused request leaves the player's class at Rifleman.
        Assert.Equal(Class.Rifleman, Me._myClass);
        Assert.Equal("Command is out of Recon-Loadouts", InfoBox());

        Run("click UI/ChooseClass/Command", "frames 1");
        // Command is accepted even with a Command bot already on the side.
        Assert.Equal(Class.Command, Me._myClass);
    }

    [Fact]
    public void TeamClassAndSquadAreRefusedWhileAlive()
    {
        EnterGame(GamemodeType.TeamDeathmatch);
        // The player is respawned and alive before the menu is opened, so each change below is
        // refused.
        Run("click UI/ChooseTeam/Allies", "click UI/InGameMenu/Respawn", "click UI/Respawn/TeamDeathmatch/Respawn", "frames 2",
            "key Tab", "frames 1", "click UI/InGameMenu/Team");
        Assert.Equal("Cant change Team while alive! Do something heroic!", InfoBox());
        Run("click UI/InGameMenu/Class", "click UI/ChooseClass/Assault");
        Assert.Equal("Cant change class while alive!", InfoBox());
        // The refused class change leaves Rifleman in place.
        Assert.Equal(Class.Rifleman, Me._myClass);
        Run("click UI/InGameMenu/Squad");
        Assert.Equal("Can't change Squad while alive!", InfoBox());
    }

    [Fact]
    public void ASquadSlotTakesThePlayerAndShowsItsName()
    {
        EnterGame(GamemodeType.Objective);
        Run("click UI/ChooseTeam/Axis", "click UI/InGameMenu/Squad", "click UI/Squads/RifleSquad/Slot1/Button", "frames 2");
        // Slot 1 of the rifle squad gives squad ID (1, 1) and sets the class to Assault.
        Assert.Equal(new Vector2(1, 1), Me._squdID);
        Assert.Equal(Class.Assault, Me._myClass);
        Assert.Equal("Alice", TextAt("UI/Squads/RifleSquad/Slot1/Button/Text"));
    }

    [Fact]
    public void ATakenSquadSlotIsRefused()
    {
        EnterGame(GamemodeType.Objective);
        Run("click UI/ChooseTeam/Axis", "call AIMgr AIMgr.CreateAI Axis Rifleman", "frames 2");
        Character bot = AIMgr.inst._aiList[0];
        // The bot is put into slot 0 directly, so the player's click finds it taken.
        bot.SetSquadIDNET(new Vector2(1, 0));
        Run("click UI/InGameMenu/Squad", "click UI/Squads/RifleSquad/Slot0/Button", "frames 2");
        // The player's squad ID stays zero, and the slot keeps the bot's name.
        Assert.Equal(Vector2.zero, Me._squdID);
        Assert.Equal(bot._name, TextAt("UI/Squads/RifleSquad/Slot0/Button/Text"));
    }

    [Fact]
    public void TabOpensAndClosesTheMenuAndLeavingAllowsANewGame()
    {
        EnterGame(GamemodeType.TeamDeathmatch);
        Run("click UI/ChooseTeam/Allies", "click UI/InGameMenu/Respawn", "click UI/Respawn/TeamDeathmatch/Respawn", "frames 2",
            "key Tab", "frames 2");
        Assert.True(UIManager.inst._inGameMenu.enabled);
        // While the menu is open, the cursor is unlocked and mouse look is off.
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.False(Me.MouseLooks[0].enabled);
        Assert.Equal("Allies", TextAt("UI/InGameMenu/Stats/Side"));
        Assert.Equal("Rifleman", TextAt("UI/InGameMenu/Stats/Class"));

        Run("key Tab", "frames 2");
        Assert.False(UIManager.inst._inGameMenu.enabled);
        Assert.True(UIManager.inst._Hud.enabled);
        Assert.True(Me.MouseLooks[0].enabled);

        Run("key Tab", "frames 1", "click UI/InGameMenu/Leave", "frames 3");
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // Leaving also leaves the room, which lets the next create start a new one.
        Assert.Null(PhotonNetwork.room);
        Assert.True(UIManager.inst._mainMenu.gameObject.activeSelf);
        // Only the game name is typed; the remaining settings are left as they are.
        Run("click UI/MainMenu/CreateGame", "type UI/CreateGame/GameName Again", "click UI/CreateGame/Create", "frames 3");
        Assert.Equal("Test", Application.loadedLevelName);
        Assert.Equal("Again", PhotonNetwork.room.name);
    }

    [Fact]
    public void ChatSendsATypedLineAsNameAndTextButNoEmptyLine()
    {
        EnterGame(GamemodeType.Objective);
        Run("click UI/ChooseTeam/Axis", "key Tab", "frames 1", "key Z", "frames 1", "type UI/Hud/Chat/Input hi all", "key Return", "frames 5");
        // The message is stored as "name: text".
        Assert.Equal(new[] { "Alice: hi all" }, InRoomChatOWN.Inst.messages);
        Assert.Equal("Alice: hi all", TextAt("UI/Hud/Chat/Messages/ChatMessage(Clone)/Text"));

        // Z opens the input, and Return with nothing typed sends nothing and closes it.
        Run("key Z", "frames 1", "key Return", "frames 2");
        Assert.Single(InRoomChatOWN.Inst.messages);
        Assert.False(HUDChat.inst.IsReadyToWrite);
    }

    [Fact]
    public void ASecondGameShowsOnlyItsOwnChatRowsAndAreaIcons()
    {
        EnterGame(GamemodeType.Objective);
        Run("click UI/ChooseTeam/Axis", "key Tab", "frames 1", "key Z", "frames 1", "type UI/Hud/Chat/Input one", "key Return", "frames 5",
            "key Z", "frames 1", "type UI/Hud/Chat/Input two", "key Return", "frames 8", "key Tab", "frames 1", "click UI/InGameMenu/Leave", "frames 3",
            "click UI/MainMenu/CreateGame", "type UI/CreateGame/GameName Again", "click UI/CreateGame/Create", "frames 3",
            "click UI/ChooseTeam/Axis", "key Tab", "frames 1", "key Z", "frames 1", "type UI/Hud/Chat/Input three", "key Return", "frames 8");
        // After leaving and creating a new game, the chat holds only that game's one row, even
        // counting inactive ones.
        Assert.Single(GameConsole.FindPath("UI/Hud/Chat/Messages").GetComponentsInChildren<HUDChatMessage>(true));
        Assert.Equal("Alice: three", TextAt("UI/Hud/Chat/Messages/ChatMessage(Clone)/Text"));
        // The HUD shows two area icons, one per area, not one per area per game entered.
        Assert.Equal(2, GameConsole.FindPath("UI/Hud/Objective/Areas").GetComponentsInChildren<UIAreaIcon>(true).Length);
    }
}
