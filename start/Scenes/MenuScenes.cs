// Registers the menu scenes (Boot, MainMenu, Empty) and the Boot scene's prefabs.
using UnityEngine;

namespace Start.Scenes
{
    public static class MenuScenes
    {
        public static void Register()
        {
            // Boot is built by BootScene.Build. The main menu holds only one camera, tagged
            // MainCamera.
            Engine.RegisterScene("Boot", BootScene.Build);
            Engine.RegisterScene(Levels._mainMenu, () =>
            {
                GameObject backdrop = new GameObject("Backdrop");
                backdrop.tag = "MainCamera";
                backdrop.AddComponent<Camera>();
            });
            Engine.RegisterScene(Levels._empty, () => new GameObject("GoAhead").AddComponent<GoAheadeAfterSceneLoad>());
            // The UI prefabs are registered in the same call as the menu scenes.
            UiPrefabs.Register();
        }
    }
}
