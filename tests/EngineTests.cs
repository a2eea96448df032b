// The engine stand-in through the game's own classes: scene loads keep DontDestroyOnLoad objects; WaitForSeconds waits game time.
using System.Collections;
using UnityEngine;
using Xunit;

public class EngineTests
{
    public class Waiter : MonoBehaviour
    {
        public bool resumed;

        public IEnumerator WaitOneSecond()
        {
            yield return new WaitForSeconds(1);
            resumed = true;
        }
    }

    [Fact]
    public void SceneLoadKeepsDontDestroyOnLoadAndWaitForSecondsWaitsGameTime()
    {
        Engine.Reset();
        GameObject plain = null, kept = null;
        Engine.RegisterScene("First", () =>
        {
            plain = new GameObject("Plain");
            kept = new GameObject("UserDataManger");
            kept.AddComponent<UserDataManger>();
        });
        Engine.RegisterScene("Second", () => { });
        Application.LoadLevel("First");
        Engine.Frames(2);
        Assert.True(UserDataManger.inst == kept.GetComponent<UserDataManger>());
        Application.LoadLevel("Second");
        Engine.Frame();
        Assert.Equal("Second", Application.loadedLevelName);
        Assert.True(plain == null);
        Assert.True(kept != null);

        Waiter waiter = new GameObject("Waiter").AddComponent<Waiter>();
        waiter.StartCoroutine(waiter.WaitOneSecond());
        Engine.Seconds(0.9f);
        Assert.False(waiter.resumed);
        Engine.Seconds(0.2f);
        Assert.True(waiter.resumed);
    }
}
