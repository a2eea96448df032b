// The bot jobs of issue 13 (add and remove, perceive, act, die and respawn, squad orders), driven through the console.
using System;
using System.Collections.Generic;
using AI;
using FPS;
using Player;
using UnityEngine;
using Xunit;

public class BotJobTests : GameTest
{
    /// <summary>
    /// Read from NetworkManager on every access rather than cached.
    /// </summary>
    static PlayerController Me { get { return NetworkManager.inst.myPlayer; } }

    static CaptureArea Area(string name) { return GameConsole.FindPath("GamemodeManager/Objective/" + name).GetComponent<CaptureArea>(); }

    // Enters an Objective game as Allies, spawned at the Allies base, and adds one bot (it joins Axis).
    static AIController EnterWithBot()
    {
        EnterGame(GamemodeType.Objective);
        Run("click UI/ChooseTeam/Allies", "click UI/InGameMenu/Respawn", "click UI/Respawn/Objective/Buttons/RespawnButton(Clone)", "frames 2",
            "key Tab", "frames 1", "click UI/InGameMenu/Master/AddBot", "key Tab", "frames 1");
        // The bot just added is the only one, so it sits at index 0.
        return AIMgr.inst._aiList[0];
    }

    static void RunUntil(Func<bool> done, float seconds)
    {
        // Runs up to seconds * 50 single frames; for example, 4f gives at most 200 frames. It
        // stops early once done returns true. Running out of frames does not fail the test on its
        // own, so callers assert the condition again afterwards.
        for (int i = 0; i < seconds * 50 && !done(); i++)
            Run("frames 1");
    }

    static float Dist(Component a, Vector3 b) { return Vector3.Distance(a.transform.position, b); }

    // Hits the bot and runs frames until it stands at the nav mesh edge nearest to it when hit.
    static void TakesCoverWhenHit(AIController bot)
    {
        NavMeshHit edge;
        // The edge is taken from where the bot stands before the hit. FindClosestEdge returning
        // false fails the test here.
        Assert.True(bot._agent.FindClosestEdge(out edge));
        // Takes only 10 health, so the bot survives and can react to the hit.
        bot.GetComponent<CharVitality>().AdjCurHealthNET(-10f, Vector3.back);
        RunUntil(() => Dist(bot, edge.position) < 1f, 4f);
        Assert.True(Dist(bot, edge.position) < 1f);
    }

    [Fact]
    public void AddBotMakesANamedBotForTheSmallerSideAtItsBaseAndRemoveTakesTheOldest()
    {
        EnterGame(GamemodeType.Objective);
        Run("click UI/ChooseTeam/Allies", "click UI/InGameMenu/Master/AddBot", "frames 2");
        // Assert.Single also fails if the button made more than one bot.
        AIController first = Assert.Single(AIMgr.inst._aiList);
        // The player is on Allies, so the first bot goes to Axis.
        Assert.Equal(Side.Axis, first._mySide);
        Assert.Equal("Franz(AI)", first._name);
        Assert.Equal("AI created Axis", InfoBox());
        // A new bot is not alive at once. Half a second later it must stand within 0.5 of one of
        // the AxisBase spawn points.
        Assert.False(first.isAlive);

        Run("wait 0.5");
        Assert.True(first.isAlive);
        Assert.Contains(Area("AxisBase").GetComponentsInChildren<SpwanPoint>(), p => Dist(first, p.transform.position) < 0.5f);

        Run("click UI/InGameMenu/Master/AddBot", "frames 2", "click UI/InGameMenu/Master/AddBot", "frames 2");
        // Bots keep the order they were added in. The third is asserted to join Allies.
        Assert.Equal(new[] { "Franz(AI)", "Jhon(AI)", "HomeBoy(AI)" }, AIMgr.inst._aiList.ConvertAll(b => b._name));
        Assert.Equal(Side.Allies, AIMgr.inst._aiList[2]._mySide);

        Run("click UI/InGameMenu/Master/RemoveBot", "frames 2");
        // A destroyed Unity object compares as false, so this shows that RemoveBot destroyed the
        // oldest bot.
        Assert.False(first);
        Assert.Equal(new[] { "Jhon(AI)", "HomeBoy(AI)" }, AIMgr.inst._aiList.ConvertAll(b => b._name));
        Run("click UI/InGameMenu/Master/AddBot", "frames 2");
        // The re-added bot takes the name the removed bot freed, and it goes to the end of the
        // list.
        Assert.Equal("Franz(AI)", AIMgr.inst._aiList[2]._name);
    }

    [Fact]
    public void NoMoreThanMaxAiCountBotsAreMade()
    {
        EnterGame(GamemodeType.Objective);
        // The <= makes maxAiCount + 1 calls, one more than the cap. Both the list and the scene
        // must still hold exactly maxAiCount bots.
        for (int i = 0; i <= AIMgr.inst.maxAiCount; i++)
            Run("call AIMgr AIMgr.CreateAI Axis Rifleman");
        Run("frames 2");
        Assert.Equal(AIMgr.inst.maxAiCount, AIMgr.inst._aiList.Count);
        Assert.Equal(AIMgr.inst.maxAiCount, UnityEngine.Object.FindObjectsOfType<AIController>().Length);
    }

    [Fact]
    public void AnEnemyInReachAndViewBecomesTheTargetUntilItLeavesOrDies()
    {
        AIController bot = EnterWithBot();
        BehaviorDesigner.Runtime.BehaviorTree tree = bot.GetComponent<BehaviorDesigner.Runtime.BehaviorTree>();
        // Puts the player within the bot's reach and view.
        Me.transform.position = new Vector3(-10f, 0.9f, -16f);
        RunUntil(() => bot._targetAct != null, 10f);
        Assert.Same(Me, bot._targetAct._char);
        Assert.Same(Me.transform, tree.GetVariable("Target").GetValue());

        // Far enough away to leave reach. The target, the candidate list and the tree's Target
        // variable must all be cleared.
        Me.transform.position = new Vector3(45f, 0.9f, 0f);
        RunUntil(() => bot._targetAct == null, 3f);
        Assert.Null(bot._targetAct);
        Assert.Empty(bot._targetPotList);
        Assert.Null(tree.GetVariable("Target").GetValue());

        Me.transform.position = new Vector3(-10f, 0.9f, -16f);
        // Back in view, the bot is given up to 1500 frames to kill the player. A dead player must
        // not remain its target.
        RunUntil(() => !Me.isAlive, 30f);
        Assert.False(Me.isAlive);
        Assert.Null(bot._targetAct);
    }

    [Fact]
    public void ABotTakesAnAreaShootsAtATargetInSightAndTakesCoverWhenHit()
    {
        AIController bot = EnterWithBot();
        CaptureArea a = Area("AreaA");
        // Up to 750 frames for the bot to walk into AreaA. The 2-second wait then lets the capture
        // progress.
        RunUntil(() => a.charsInAreaList.Contains(bot), 15f);
        Run("wait 2");
        Assert.True(Dist(bot, a.transform.position) < 3f);
        Assert.Equal(Side.Axis, a.pointsOwnerShip);
        Assert.True(a.capturedValue > 0f);

        // Ten metres in front of the bot, raised 0.9 to the height used for the player elsewhere
        // in these tests.
        Me.transform.position = bot.transform.position + bot.transform.forward * 10f + Vector3.up * 0.9f;
        RunUntil(() => Me.GetComponent<CharVitality>().curHealth < 100f, 10f);
        // A single hit takes the player from 100 to 80.
        Assert.Equal(80f, Me.GetComponent<CharVitality>().curHealth);
        Me.transform.position = new Vector3(45f, 0.9f, 0f);
        Run("wait 2");

        // With both areas already held by Axis, the bot has nowhere left to walk. Waiting until it
        // has no path ensures the move to cover is caused by the hit.
        Run("call GamemodeManager/Objective/AreaA CaptureArea.ChangeOwner Axis", "call GamemodeManager/Objective/AreaB CaptureArea.ChangeOwner Axis");
        RunUntil(() => !bot._agent.hasPath, 10f);
        TakesCoverWhenHit(bot);
    }

    [Fact]
    public void ABotHitOnItsWayToAnAreaRunsToCoverFirst()
    {
        AIController bot = EnterWithBot();
        // Unlike the previous test, the hit lands while the bot still has a path to an area.
        RunUntil(() => bot._agent.hasPath, 3f);
        TakesCoverWhenHit(bot);
    }

    // Axis, the bot's side, holds no area: its death and a new bot for it are still handled.
    [Fact]
    public void ABotOfASideWithoutAreasIsListedAndItsDeathHandled()
    {
        AIController bot = EnterWithBot();
        Run("wait 1");
        // Every area, the Axis base included, is handed to Allies before the bot dies.
        foreach (string area in new[] { "AxisBase", "AreaA", "AreaB" })
            Run("call GamemodeManager/Objective/" + area + " CaptureArea.ChangeOwner Allies");
        // Minus 100 from full health kills the bot at once, with no frames run.
        bot.GetComponent<CharVitality>().AdjCurHealthNET(-100f, Vector3.back);
        Assert.False(bot.isAlive);
        Assert.Equal(1, bot.stats.deathCount);

        // Tab opens the in-game menu, which holds the master's AddBot and RemoveBot buttons.
        Run("key Tab", "frames 1", "click UI/InGameMenu/Master/AddBot", "frames 2");
        Assert.Equal(2, AIMgr.inst._aiList.Count);
        // Two removals clear both bots, which is checked against the scene, not just the list.
        Run("click UI/InGameMenu/Master/RemoveBot", "frames 2", "click UI/InGameMenu/Master/RemoveBot", "frames 2");
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<AIController>());
    }

    [Fact]
    public void ABotAtNoHealthDropsARagdollStopsAndRespawnsAtItsBase()
    {
        AIController bot = EnterWithBot();
        Run("wait 2");
        bot.GetComponent<CharVitality>().AdjCurHealthNET(-100f, Vector3.back);
        Run("frames 2");
        Assert.False(bot.isAlive);
        // Exactly one ragdoll is in the scene for the one death.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<RagdollPrefab>());
        Assert.False(bot.BehaviorTree.enabled);
        Assert.False(bot._agent.enabled);
        Assert.Equal(1, bot.stats.deathCount);

        // Waits the current mode's own respawn time. After that, health, tree and agent are back
        // and the bot stands at an Axis spawn point.
        Run("wait " + GamemodeManager.CurrentGamemode._respwanTime);
        Assert.True(bot.isAlive);
        Assert.Equal(100f, bot.GetComponent<CharVitality>().curHealth);
        Assert.True(bot.BehaviorTree.enabled && bot._agent.enabled);
        Assert.Contains(Area("AxisBase").GetComponentsInChildren<SpwanPoint>(), p => Dist(bot, p.transform.position) < 0.5f);
    }

    [Fact]
    public void ASquadOrderSendsTheBotsTheMasterAddedToTheMarkerAndEachReportsIt()
    {
        EnterGame(GamemodeType.Objective);
        // Both areas are Axis's, so the bots walk nowhere of their own.
        Run("click UI/ChooseTeam/Allies", "call GamemodeManager/Objective/AreaA CaptureArea.ChangeOwner Axis",
            "call GamemodeManager/Objective/AreaB CaptureArea.ChangeOwner Axis", "click UI/InGameMenu/Master/AddBot", "click UI/InGameMenu/Master/AddBot", "wait 3",
            "call AIGroupLeader AIGroupLeader.SetOrder NONE", "wait 2");
        // Setting the order to NONE clears each bot's current individual order.
        Assert.All(AIMgr.inst._aiList, b => Assert.Equal(OrderIndividual.NONE, b.Brain._orderAct));

        Run("call AIGroupLeader AIGroupLeader.SetOrder MoveTo", "wait 3");
        Vector3 marker = GameConsole.FindPath("AIGroupLeader/Target").transform.position;
        Assert.Equal(2, AIMgr.inst._aiList.Count);
        foreach (AIController bot in AIMgr.inst._aiList)
        {
            Assert.Equal(OrderIndividual.MoveTo, bot.Brain._orderAct);
            // The position stored for the MoveTo order must lie within 3 of the marker.
            Assert.True(Vector3.Distance(bot.Brain.posDict[Positions.MoveTo], marker) < 3f);
        }

        // Each bot's distance to the marker when it reports its order done.
        Dictionary<AIController, float> reportedAt = new Dictionary<AIController, float>();
        // Polls every frame for up to 3000 frames. Each bot's distance is recorded only the first
        // time its order returns to NONE, so later movement does not change it.
        RunUntil(() =>
        {
            foreach (AIController b in AIMgr.inst._aiList)
                if (b.Brain._orderAct == OrderIndividual.NONE && !reportedAt.ContainsKey(b)) reportedAt[b] = Dist(b, marker);
            return reportedAt.Count == 2;
        }, 60f);
        Assert.Equal(2, reportedAt.Count);
        // Both bots must report done within 4 of the marker.
        Assert.All(reportedAt.Values, d => Assert.True(d < 4f));
    }
}
