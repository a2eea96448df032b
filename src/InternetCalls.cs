/*
 * Handles account and XP requests as form posts. Each public method builds a WWWForm, creates a
 * WWW request and starts a coroutine that yields until the response arrives, then logs it or acts
 * on it. A successful login stores the user on UserManager, raises PlayerLogedInEvent and fetches
 * XP. XP is cached in PlayerPrefs under "XP" and written back to the server by SetXP.
 */
using UnityEngine;
using System.Collections;

public class InternetCalls : MonoBehaviour
{
    /// <summary>
    /// Set by the most recent Awake; null until an instance has awoken.
    /// </summary>
    private static InternetCalls _inst;

    #region Accessors

    public static InternetCalls Inst
    {
        get
        {
            return _inst;
        }
    }

    #endregion Accessors
    #region Unity


    void Awake()
    {
        _inst = this;
    }

    #endregion Unity
    #region Public


    public void DoLogin(string user, string pass)
    {
        Debug.Log(user);
        WWWForm post = new WWWForm();
        post.AddBinaryData("user", new byte[1]);
        post.AddBinaryData("password", new byte[1]);

        post.AddField("user", user);
        post.AddField("password", pass);

        string url = "https://accounts.example/login.php";
        WWW w = new WWW(url , post);
        StartCoroutine(Login(w, user));
    }
    IEnumerator Login(WWW w, string user)
    {
        Debug.Log("Login");

        yield return w;
        Debug.Log("LoginDone");

     
        Debug.Log("IEnumerator Login-------------------------:" + user);

        if (w.error == null)
        {

            // A login succeeds only when the body is exactly this text; any other body is just
            // logged.
            if (w.text == "login-SUCCESS")
            {
                UserManager.inst._userName = user;
                UserManager.inst._isLoggedIn = true;
                GameMaster.inst.eventManager.Raise(new Events.Char.Player.PlayerLogedInEvent());
                Debug.Log(w.text);
                GetXP(user);
            }
            else {
                Debug.Log(w.text.ToString());
            }
        }
        else
        {
            Debug.LogError("Couldnt connect" + w.error.ToString());
        }
    }

    public void DoRegister(string user, string pass, string name)
    {
        WWWForm post = new WWWForm();
        post.AddBinaryData("binary", new byte[1]);

        post.AddField("user", user);
        post.AddField("password", pass);
        post.AddField("name", name);
        string url = "https://accounts.example/register.php";
        WWW w = new WWW(url, post);
        StartCoroutine(Register(w));

    }

    IEnumerator Register(WWW w)
    {
        Debug.Log("Login");

        yield return w;
        Debug.Log("LoginDone");

        if (w.error == null)
        {
          
            Debug.Log("Register worked");
            Debug.Log( w.text.ToString());
        }
        else
        {
            Debug.LogError("Couldnt connect" + w.error.ToString());
        }
    }

    public void GetXP(string user)
    {
        WWWForm post = new WWWForm();

        post.AddField("user", user);

        string url = "http://accounts.example/GetXp.php";
        WWW w = new WWW(url, post);
        // The WWW argument selects the coroutine overload, not this method.
        StartCoroutine(GetXP(w));
    }
    IEnumerator GetXP(WWW w)
    {
        yield return w;
        

        if (w.error == null)
        {

            Debug.Log("XP worked");
            Debug.Log(w.text);
            // The body must be an integer; otherwise int.Parse throws and the coroutine stops
            // before the final log.
            PlayerPrefs.SetInt("XP", int.Parse(w.text));
        }
        else
        {
            Debug.LogError("Error:" + w.error.ToString());
        }
        Debug.Log(PlayerPrefs.GetInt("XP"));
    }


    public void AdjustXP(string user, int xpDelta)
    {
        int oldXP = PlayerPrefs.GetInt("XP");
        // The local cache is updated first, then the new total is posted. Example: 120 plus 30
        // stores and sends 150.
        int newXP = oldXP + xpDelta;
        PlayerPrefs.SetInt("XP", newXP);
        SetXP(user, newXP);
    }
    public void SetXP(string user, int xp)
    {
        WWWForm post = new WWWForm();

        post.AddField("user", user);
        post.AddField("exp", xp);

        string url = "http://accounts.example/SetXp.php";
        WWW w = new WWW(url, post);
        StartCoroutine(SetXP(w));
    }
    IEnumerator SetXP(WWW w)
    {
        yield return w;

        if (w.error == null)
        {

            Debug.Log("XP worked");
            Debug.Log(w.text);
           
        }
        else
        {
            Debug.LogError("Error:" + w.error.ToString());
        }
    }

    public void TestSetXP()
    {
        Debug.Log(PlayerPrefs.GetString("UserName"));
        // Sends a fixed 99 for the name stored under UserName.
        Inst.SetXP(PlayerPrefs.GetString("UserName"), 99);
    }

    #endregion public
}
