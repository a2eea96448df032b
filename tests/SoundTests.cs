// Game sounds: SFXController plays them from the object pool, and each goes back to it once its clip has played.
using UnityEngine;
using Xunit;

public class SoundTests : GameTest
{
    [Fact]
    public void ASoundComesFromThePoolAndReturnsAfterItsClip()
    {
        LogIn();
        // Unlike EnterGame, no max players or mode is typed here.
        Run("click UI/MainMenu/CreateGame", "type UI/CreateGame/GameName Arena", "click UI/CreateGame/Maps/Test",
            "click UI/CreateGame/Create", "frames 2");
        SFXController.inst.PlaySoundByIndexNET(1, new Vector3(1, 2, 3));
        Engine.Frames(2);
        SoundObject sound = Object.FindObjectOfType<SoundObject>();
        Assert.True(sound.transform.position == new Vector3(1, 2, 3));
        Assert.Equal("Explosion", sound.audiosource.clip.name);

        // The object is still active at 2 seconds and inactive by 2.3, so its return to the pool
        // falls between those times.
        Engine.Seconds(2f);
        Assert.True(sound.gameObject.activeSelf);
        Engine.Seconds(0.3f);
        Assert.False(sound.gameObject.activeSelf);

        // With that sound back in the pool, the next one reuses the same object, now playing the
        // Shot clip at index 0.
        SFXController.inst.PlaySoundByIndexNET(0, Vector3.zero);
        Engine.Frames(2);
        Assert.True(sound.gameObject.activeSelf);
        Assert.Equal("Shot", sound.audiosource.clip.name);
    }
}
