// The round jobs of issues 15 and 26 (capture, Objective score, round end and restart, time left), typed into the console as a player would.
using System;
using System.IO;
using Events.Char;
using Events.Game;
using FPS;
using Player;
using UnityEngine;
using Xunit;

public class RoundJobTests : GameTest
{
    static PlayerController Me { get { return NetworkManager.inst.myPlayer; } }
    /// <summary>
    /// The cast throws unless the current gamemode is a GamemodeObj, so only the Objective tests
    /// use it.
    /// </summary>
    static GamemodeObj Objective { get { return (GamemodeObj)GamemodeManager.CurrentGamemode; } }
    static CaptureArea AreaA { get { return GameConsole.FindPath("GamemodeManager/Objective/AreaA").GetComponent<CaptureArea>(); } }
    /// <summary>
    /// Returns the boxed value, so Assert.Equal against an int passes only if the stored value is
    /// an int too.
    /// </summary>
    static object Prop(string key) { return PhotonNetwork.room.customProperties[key]; }
    static string Status() { return TextAt("UI/Hud/Objective/Capturing/Status"); }

    static void PlayAxis(GamemodeType mode)
    {
        EnterGame(mode);
        Run("click UI/ChooseTeam/Axis", "click UI/InGameMenu/Respawn");
    }

    // From either spawn point of the Axis base (x -47..-43) to within AreaA's radius around (0, 0, -20).
    static void WalkIntoAreaA()
    {
        // Both axes are held at once, right for 930 frames and back for 500, and all 930 frames
        // run before the method returns.
        Run("click UI/Respawn/Objective/Buttons/RespawnButton(Clone)", "frames 2", "axis Horizontal 1 930", "axis Vertical -1 500", "frames 930");
    }

    /// <summary>
    /// Whole minutes come from integer division and the seconds are truncated and padded: 479.4
    /// seconds gives 7 and 59, so "7:59".
    /// </summary>
    static string Clock(double left) { return (int)(left / 60) + ":" + ((int)left % 60).ToString("00"); }

    [Fact]
    public void StandingInAnAreaCapturesItForThePlayersSide()
    {
        int captured = 0;
        PlayAxis(GamemodeType.Objective);
        GameMaster.inst.eventManager.AddListener<AreaCapturedEvent>(e => captured++);
        WalkIntoAreaA();
        Run("wait 2");
        Assert.Equal("Capturing...", Status());
        Assert.InRange(AreaA.capturedValue, 1f, 99f);
        Assert.Equal(Side.None, AreaA.ownedBy);
        Color icon = GameConsole.FindPath("UI/Hud/Objective/Areas/AreaIcon(Clone)").GetComponent<UIAreaIcon>()._backgroundImg.color;
        // The icon's red channel falls as the capture grows: at capturedValue 40 it is 1 − 0.4 =
        // 0.6, checked to two decimals.
        Assert.Equal(1f - AreaA.capturedValue * 0.01f, icon.r, 2);

        Run("wait 10");
        Assert.Equal(Side.Axis, AreaA.ownedBy);
        Assert.Equal(1, captured);
        Assert.Equal("Captured", Status());
        Assert.Equal(Color.blue, AreaA._flagMeshRenderer.material.color);
        Color marker = GameConsole.FindPath("UI/Hud/Objective/ThreeDHud/ThreeDHudSymbol(Clone)").GetComponent<UIThreeDHudSymbol>().image.color;
        Assert.Equal(Color.blue, new Color(marker.r, marker.g, marker.b, 1f));
        Assert.Contains(AreaA, Objective.GetCaptureAreasFromSide(Side.Axis));

        // Leaving the area and coming back puts the player in its list again, but an area already
        // owned by Axis raises no second capture event.
        Run("axis Vertical 1 300", "frames 300", "axis Vertical -1 300", "frames 300", "wait 2");
        Assert.Contains(Me, AreaA.charsInAreaList);
        Assert.Equal(1, captured);
    }

    [Fact]
    public void AnEnemyLeftInACapturedAreaDrainsItOnceTheCapturersAreDead()
    {
        PlayAxis(GamemodeType.Objective);
        Run("call AIMgr AIMgr.CreateAI Axis Rifleman", "call AIMgr AIMgr.CreateAI Allies Rifleman", "wait 1");
        // An Axis bot beside the player and an Allies bot against them, both standing still in AreaA.
        foreach (AI.AIController bot in AIMgr.inst._aiList)
        {
            bot.BehaviorTree.DisableBehavior();
            bot.transform.position = AreaA.transform.position;
        }
        WalkIntoAreaA();
        Run("wait 12");
        Assert.Equal(Side.Axis, AreaA.ownedBy);
        Assert.Equal(3, AreaA.charsInAreaList.Count);

        Me.GetComponent<CharVitality>().AdjCurHealthNET(-100f, Vector3.back);
        // _aiList[0] is the first bot created, the Axis one; with both capturers dead only the
        // Allies bot remains, and two seconds later the value lies between 1 and 99.
        AIMgr.inst._aiList[0].GetComponent<CharVitality>().AdjCurHealthNET(-100f, Vector3.back);
        Run("wait 2");
        Assert.InRange(AreaA.capturedValue, 1f, 99f);
    }

    [Fact]
    public void AChallengerFirstDrainsTheOwnerAndAtZeroTheAreaIsNeutral()
    {
        PlayAxis(GamemodeType.Objective);
        AreaA.ownedBy = Side.Allies;
        AreaA.capturedValue = 100f;
        // The area is preset to full Allies ownership; after the walk Axis has drained part of it,
        // but the owner is still Allies.
        WalkIntoAreaA();
        Assert.Equal(Side.Allies, AreaA.ownedBy);
        Assert.InRange(AreaA.capturedValue, 1f, 99f);
        Assert.Equal("Neutralizing...", Status());

        // The loop steps frame by frame until ownership drops, so the switch itself is seen: owner
        // None, value 0 and pointsOwnerShip already Axis.
        while (AreaA.ownedBy == Side.Allies)
            Run("frames 1");
        Assert.Equal(Side.None, AreaA.ownedBy);
        Assert.Equal(0f, AreaA.capturedValue);
        Assert.Equal(Side.Axis, AreaA.pointsOwnerShip);

        Run("wait 15");
        Assert.Equal(Side.Axis, AreaA.ownedBy);
    }

    [Fact]
    public void EachPointsTickAddsAPointPerHeldCapturableAreaAndTheHudShowsBoth()
    {
        PlayAxis(GamemodeType.Objective);
        WalkIntoAreaA();
        Run("wait 12");
        // The value is read after the capture, so only later ticks are counted; each four-second
        // wait must catch exactly one tick.
        int red = (int)Prop("RS");
        Run("wait 4");
        Assert.Equal(red + 1, Prop("RS"));
        Assert.Equal(0, Prop("BS"));

        // With AreaB handed to Allies, each side holds one area, so the next tick adds one point
        // to each.
        Run("call GamemodeManager/Objective/AreaB CaptureArea.ChangeOwner Allies", "wait 4");
        Assert.Equal(red + 2, Prop("RS"));
        Assert.Equal(1, Prop("BS"));
        Assert.Equal((red + 2).ToString(), TextAt("UI/Hud/Objective/RedScore"));
        Assert.Equal("1", TextAt("UI/Hud/Objective/BlueScore"));
        Assert.Equal(200f / 500, GameConsole.FindPath("UI/Hud/Objective/BluePoints/Value").GetComponent<RectTransform>().sizeDelta.x, 4);
    }

    [Fact]
    public void ReachingThePointsEndsTheRoundForTheLeaderAndTheRestartResetsIt()
    {
        int botRespawns = 0;
        PlayAxis(GamemodeType.Objective);
        Run("call AIMgr AIMgr.CreateAI Axis Rifleman");
        WalkIntoAreaA();
        Run("wait 12");
        // The listener is added to the bot only after the capture, so earlier respawns are not
        // counted, and exactly one is expected by the end.
        AIMgr.inst._aiList[0]._eventMgr.AddListener<RespwanEvent>(e => botRespawns++);
        // The limit is one point above the current RS, so the next tick reaches it and ends the
        // round within the five seconds.
        Objective._maxPoints = (int)Prop("RS") + 1;
        Run("wait 5");
        Assert.Equal(GameStatus.RoundFinished, GameMaster.inst.ActGamestatus);
        Assert.Equal("Axis won", TextAt("UI/Scoreboard/Winner/Text"));
        Assert.False(Me.isInputAllowed);
        Run("axis Vertical 1 50", "frames 50");
        Assert.Equal(Vector3.zero, Me.transform.position);
        float left = (float)Prop("TTSR");
        // TTSR counts down from 20; a little after the round ends it must lie between 10 and 19.9,
        // and the scoreboard text may be at most 0.05 above it.
        Assert.InRange(left, 10f, 19.9f);
        Assert.InRange(float.Parse(TextAt("UI/Scoreboard/RestartTimer/Text"), System.Globalization.CultureInfo.InvariantCulture), left, left + 0.05f);

        Run("wait 20");
        Assert.Equal(GameStatus.RoundStarted, GameMaster.inst.ActGamestatus);
        Assert.Equal(20f, Prop("TTSR"));
        Assert.Equal(0, Prop("RS"));
        Assert.Equal(Side.None, AreaA.ownedBy);
        Assert.Equal(0f, AreaA.capturedValue);
        Assert.True(UIManager.inst._ChooseTeam.gameObject.activeSelf);
        Assert.Equal(1, botRespawns);
    }

    [Fact]
    public void ATeamDeathmatchRoundEndsOnTimeWithoutAWinnerAndItsClockStartsAgain()
    {
        // Console output is captured during the round so that any text containing Exception
        // written as it ends fails the test; stdout is restored before the asserts.
        TextWriter stdout = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        PlayAxis(GamemodeType.TeamDeathmatch);
        GamemodeManager.CurrentGamemode._totalRoundTime = 3;
        Run("wait 4");
        Console.SetOut(stdout);
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.Equal(GameStatus.RoundFinished, GameMaster.inst.ActGamestatus);
        Assert.Equal("None won", TextAt("UI/Scoreboard/Winner/Text"));

        Run("wait 15");
        // The 15-second wait gets close to the restart, then single frames find the exact frame
        // the round starts, by which time at most 0.1 of the three seconds may be gone.
        while (GameMaster.inst.ActGamestatus == GameStatus.RoundFinished)
            Run("frames 1");
        Assert.InRange(GamemodeManager.CurrentGamemode.GetTimeLeft(), 2.9, 3);
        Run("wait 2");
        Assert.Equal(GameStatus.RoundStarted, GameMaster.inst.ActGamestatus);
        Run("wait 2");
        Assert.Equal(GameStatus.RoundFinished, GameMaster.inst.ActGamestatus);
    }

    [Fact]
    public void ALevelLoadedDuringTheRestartCountdownIsNotRestartedByTheOldCountdown()
    {
        int starts = 0;
        PlayAxis(GamemodeType.TeamDeathmatch);
        GamemodeManager.CurrentGamemode._totalRoundTime = 3;
        Run("wait 4");
        Assert.Equal(GameStatus.RoundFinished, GameMaster.inst.ActGamestatus);
        // The master loads the next level (here the same one) without going back to the menu.
        PhotonNetwork.LoadLevel("Test");
        Run("frames 3");
        // The listener is added after the load's three frames, so only changes to RoundStarted
        // during the 20-second wait are counted, and none may occur.
        GameMaster.inst.eventManager.AddListener<GameStatusChanged>(e => starts += e._actStatus == GameStatus.RoundStarted ? 1 : 0);
        Run("wait 20");
        Assert.Equal(GameStatus.RoundStarted, GameMaster.inst.ActGamestatus);
        Assert.Equal(0, starts);
    }

    [Fact]
    public void TheHudShowsTheTimeLeftAsMinutesAndSeconds()
    {
        PlayAxis(GamemodeType.TeamDeathmatch);
        Run("click UI/Respawn/TeamDeathmatch/Respawn", "frames 2");
        Assert.Equal("7:59", TextAt("UI/Hud/Time"));

        Run("wait 61");
        double left = GamemodeManager.CurrentGamemode.GetTimeLeft();
        // The HUD may show either the clock for the time left or the one for a second more, so a
        // HUD that lags by up to a second still passes.
        Assert.Contains(TextAt("UI/Hud/Time"), new[] { Clock(left), Clock(left + 1) });
    }
}
