/*
 * Login and registration panel. It shows itself on start unless already logged in, and copies the
 * typed user name into UserDataManger every frame. The login button, given a name of at least
 * three characters, raises PlayerLogedInEvent; the handler then hides the panel, disables this
 * component, names the Photon player after the stored user name and asks NetworkManager to
 * connect. The register button passes user name, password and player name to InternetCalls in that
 * order.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class Login : UISubManager {

    public static Login inst;

    [SerializeField]
    LoginData _loginData;

    [SerializeField]
    RegisterData _registerData;

    public Button acceptButton,quitButton;
    bool _loggedIn;
    

    protected override void Awake()
    {
        base.Awake();
        inst = this;
    }

    protected override void Start()
    {
        base.Start();
        if(!_loggedIn) {
            Draw(true);
        }
    }
   

    void Update()
    {
        // Stops once the component is disabled after login, so the stored name stays the one typed
        // at that moment.
        UserDataManger.inst.userName = _loginData.inputFieldUserName.text;
    }

    void OnEnable()
    {
        GameMaster.inst.eventManager.AddListener<Events.Char.Player.PlayerLogedInEvent>(OnPlayerLogedIn);
    }

    void OnDisable()
    {
        GameMaster.inst.eventManager.RemoveListener<Events.Char.Player.PlayerLogedInEvent>(OnPlayerLogedIn);
    }

    void OnPlayerLogedIn(Events.Char.Player.PlayerLogedInEvent e)
    {
        Draw(false);
        // Disabling also runs OnDisable, which removes this listener.
        this.enabled = false;
        _loggedIn = true;

        PhotonNetwork.player.name = UserDataManger.inst.userName;

        NetworkManager.inst.Connect();

        UIManager.inst._infoBox.SpwanMessage("Login in...");
    }

    // --------------------------METHODS-----------------------------

    public void OnLoginButton()
    {
        if (_loginData.inputFieldUserName.text.Length >= 3)
        {
            GameMaster.inst.eventManager.Raise(new Events.Char.Player.PlayerLogedInEvent());
        }
        else
        {
            UIManager.inst._infoBox.SpwanMessage("Please enter at least 3 characters");
        }
    }

    public void OnRegisterButton()
    {
        InternetCalls.Inst.DoRegister(_registerData.inputFieldUserName.text, _registerData.inputFieldPass.text, _registerData.inputFieldPlayerName.text);
    }

    [System.Serializable]
    public class LoginData
    {
        public InputField inputFieldUserName;
        public InputField inputFieldPass;
    }

    [System.Serializable]
    public class RegisterData
    {
        public InputField inputFieldUserName;
        public InputField inputFieldPass;
        public InputField inputFieldPlayerName;
    }
}
