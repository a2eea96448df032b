// Registers the scenes and prefabs that the game's scenes and Resources folder held, built in code.
using UnityEngine;

public static class Setup
{
    public static void RegisterAll()
    {
        Start.Scenes.MenuScenes.Register();
        Start.Scenes.LevelScene.Register();
        Start.Scenes.PlayerPrefab.Register();
        Start.Scenes.AiPrefab.Register();
    }
}
