// Starts the game: registers the scenes and prefabs, loads Boot and runs the typed console on standard input.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Engine.Reset();
        Setup.RegisterAll();
        Application.LoadLevel("Boot");
        Engine.Frame();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!GameConsole.Execute(line)) break;
        }
        return 0;
    }
}
