// The account jobs against the accounts server stand-in, started in-process and reached through http_proxy.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AccountJobTests : GameTest
{
    /// <summary>
    /// Collects everything the game writes to the console. It is never cleared, so each Contains
    /// check below also matches output from earlier steps of the same test.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Kept so that Dispose can restore the real console output before the base class stops the
    /// account server.
    /// </summary>
    readonly TextWriter stdout = Console.Out;

    public AccountJobTests()
    {
        StartAccounts();
        Console.SetOut(log);
    }

    public override void Dispose()
    {
        Console.SetOut(stdout);
        base.Dispose();
    }

    static void Calls(params string[] lines)
    {
        // Each call gets two frames so its request is answered before the next call starts. Later
        // calls, such as the login, rely on the registration having finished.
        foreach (string line in lines)
            Run("call GameMaster/InternetCalls InternetCalls." + line, "frames 2");
    }

    [Fact]
    public void RegisterAddsTheUserOnceAndSaysWhenTheServerIsDown()
    {
        Run("type UI/Login/Register/UserName bob", "type UI/Login/Register/Password pw", "type UI/Login/Register/PlayerName Bobby",
            "click UI/Login/Register/Accept", "frames 2");
        Assert.Contains("Register worked" + Environment.NewLine + "User bob registered as Bobby", log.ToString());

        // Registering the same user name again must be refused rather than added twice.
        Run("click UI/Login/Register/Accept", "frames 2");
        Assert.Contains("User bob already exists", log.ToString());

        // With the server stopped, the same request fails to connect and reports an error instead
        // of the duplicate message.
        accounts.Stop();
        Run("click UI/Login/Register/Accept", "frames 2");
        Assert.Contains("ERROR: Couldnt connect", log.ToString());
    }

    [Fact]
    public void AccountLoginTakesOnlyTheRightPasswordAndFetchesTheXp()
    {
        Calls("DoRegister bob pw Bobby", "SetXP bob 40", "DoLogin bob wrong");
        // The wrong password leaves the user logged out.
        Assert.False(UserManager.inst._isLoggedIn);
        Assert.Contains("Wrong user name or password", log.ToString());

        Calls("DoLogin bob pw");
        Run("frames 2");
        Assert.True(UserManager.inst._isLoggedIn);
        Assert.Equal("bob", UserManager.inst._userName);
        Assert.False(Login.inst.gameObject.activeSelf);
        Assert.True(PhotonNetwork.connected);
        // The XP set on the server (40) reaches PlayerPrefs through the login.
        Assert.Equal(40, PlayerPrefs.GetInt("XP"));
    }

    [Fact]
    public void AdjustXpAddsToTheServersXp()
    {
        Calls("DoRegister bob pw Bobby", "DoLogin bob pw", "AdjustXP bob 5", "AdjustXP bob 3", "GetXP bob");
        // The two adjustments add up on the server: 0 + 5 = 5, then 5 + 3 = 8. The final GetXP
        // copies the 8 into PlayerPrefs.
        Assert.Contains("XP of bob set to 5", log.ToString());
        Assert.Contains("XP of bob set to 8", log.ToString());
        Assert.Equal(8, PlayerPrefs.GetInt("XP"));
    }
}
