// The start's scenes loaded fresh for each test, driven through the typed console as a player would.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public abstract class GameTest
{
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
}
