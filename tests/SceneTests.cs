// Scene loads through the start's scenes: persistent objects stay, the rest goes, and Empty goes on to the main menu.
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
    [Fact]
    public void ASceneLoadKeepsThePersistentObjectsAndEmptyGoesOnToTheMainMenu()
    {
        Application.LoadLevel("MainMenu");
        Engine.Frame();
        GameObject backdrop = GameConsole.FindPath("Backdrop");
        UserDataManger data = UserDataManger.inst;
        Assert.True(backdrop != null);

        Application.LoadLevel("Empty");
        Engine.Frame();
        Assert.Equal("Empty", Application.loadedLevelName);
        Assert.True(backdrop == null);
        Assert.True(data != null && UserDataManger.inst == data);

        Engine.Frame();
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.True(GameConsole.FindPath("Backdrop") != null);
    }
}
