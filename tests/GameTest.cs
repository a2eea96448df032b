// The start's scenes loaded fresh for each test, driven through the typed console as a player would.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public abstract class GameTest : IDisposable
{
    protected AccountServer accounts;

    // Starts the account server stand-in on a free port and points the game's WWW at it; Dispose stops it.
    protected void StartAccounts()
    {
        accounts = new AccountServer();
        accounts.Start(0);
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + accounts.Port);
    }

    public virtual void Dispose()
    {
        if (accounts == null) return;
        Environment.SetEnvironmentVariable("http_proxy", null);
        accounts.Stop();
    }

    protected GameTest()
    {
        PlayerPrefs.file = Path.Combine(Path.GetTempPath(), "menujobtests-" + Environment.ProcessId + ".txt");
        File.Delete(PlayerPrefs.file);
        Engine.Reset();
        Setup.RegisterAll();
        Application.LoadLevel("Boot");
        Engine.Frames(2);
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines)
            GameConsole.Execute(line);
    }

    protected static string InfoBox() { return UIManager.inst._infoBox.GetComponentInChildren<Text>().text; }

    protected static string TextAt(string path) { return GameConsole.FindPath(path).GetComponent<Text>().text; }

    protected static string TextOf(string inputPath) { return GameConsole.FindPath(inputPath).GetComponent<InputField>().text; }

    protected static void LogIn() { Run("type UI/Login/UserName Alice", "click UI/Login/Accept", "frames 3"); }

    // Logs in and creates a game for 10 on map Test in that mode; the level is loaded and the player made when it returns.
    protected static void EnterGame(GamemodeType mode)
    {
        LogIn();
        Run("click UI/MainMenu/CreateGame", "type UI/CreateGame/GameName Arena", "type UI/CreateGame/MaxPlayers 10", "click UI/CreateGame/Maps/Test",
            "click UI/CreateGame/Modes/" + mode, "click UI/CreateGame/Create", "frames 3");
    }
}
