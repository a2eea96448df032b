/*
 * Drives the in-game menu. Drawing it frees the cursor, stops mouse look, hides the kill feed and
 * requests the user's XP; hiding it restores the kill feed and mouse look. Every frame the
 * master-client-only rects are shown or hidden according to PhotonNetwork.isMasterClient. Every
 * physics step it refreshes the XP, class and side texts and swaps the respawn and suicide buttons
 * based on whether the player is alive. Leaving the game leaves the Photon room, loads MainMenu
 * and shows the main menu through UIManager.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UIIngameMenu : UISubManager
{
    /// <summary>
    /// Set in Awake; the last menu to wake becomes the reachable instance.
    /// </summary>
    public static UIIngameMenu inst;

    [SerializeField]
    Button _suicideButton;

    [SerializeField]
    Button _respwanButton;

    public MasterClientButtons _masterClientButtons;

    [SerializeField]
    ActualStatus actStats = new ActualStatus();

    /// <summary>
    /// These buttons show their disabled colour while the player is alive and their normal colour
    /// while dead; only the image colour changes.
    /// </summary>
    public List<Button> _DisabledColorAlive = new List<Button>();
    /// <summary>
    /// Shown only on the master client, rechecked every frame so a change of master is reflected.
    /// </summary>
    public List<RectTransform> _MasterClientRects = new List<RectTransform>();
    protected override void Awake()
    {
        base.Awake();
        inst = this;
    }

    protected override void Start(){
        base.Start();
        Draw(false);
    }

    /// <summary>
    /// Only levels other than MainMenu and Empty wire the bot buttons to AIMgr.inst.
    /// </summary>
    void OnLevelWasLoaded(int level){
        if(Application.loadedLevelName != "MainMenu" && Application.loadedLevelName != "Empty"){
        _masterClientButtons._AddbotButton.onClick.AddListener(AIMgr.inst.CreateRandomAiForLesserSide);
        _masterClientButtons._RemoveBotButton.onClick.AddListener(AIMgr.inst.RemoveRandomAiForGreaterSide);
        }
    }
	public override void InitializeOnPlayerActive (Player.PlayerController player)
	{
		base.InitializeOnPlayerActive (player);
	}

	/// <summary>
	/// The player-related steps run only once a player is set; without one, only the base Draw
	/// happens.
	/// </summary>
	public override void Draw(bool show){
        base.Draw(show);
        if(show){
            if(player){
                player.userInput.SetCursorLock(false);
                player.MouselooksSet(false,true);
                UIKillfeed.inst.Draw(false);
                InternetCalls.Inst.GetXP(UserManager.inst._userName);
            }
        }
        else{
            if(player){
            UIKillfeed.inst.Draw(true);
            player.MouselooksSet(true,true);
            }
        }
	}

    void Update(){
        foreach (var rect in _MasterClientRects)
        {
            if(PhotonNetwork.isMasterClient){
                rect.gameObject.SetActive(true);
            }
            else{
                rect.gameObject.SetActive(false);
            }
        }
    }

    void FixedUpdate(){
        // XP is read from the PlayerPrefs key "XP" on every physics step, whether or not a player
        // exists.
        actStats.xpText.text = PlayerPrefs.GetInt("XP").ToString();
        if(player){
            actStats.classText.text = System.Enum.GetName(typeof(FPS.Class),player._myClass);
            UpdateRespwanSuicideButton();
            UpdateButtonColor(_DisabledColorAlive);
            actStats.sideTxt.text = NetworkManager.inst.myPlayer._mySide.ToString();
        }
    }

    private void UpdateRespwanSuicideButton () {
        if(player.isAlive){
            _respwanButton.gameObject.SetActive(false);
            _suicideButton.gameObject.SetActive(true);
        }
        else{
            _suicideButton.gameObject.SetActive(false);
            _respwanButton.gameObject.SetActive(true);
        }
    }

    private void UpdateButtonColor(List<Button> buttons){
        foreach(var but in buttons){
            if(player.isAlive){
                but.image.color = but.colors.disabledColor;
            }
            else{
                but.image.color = but.colors.normalColor;
            }
        }
    }

    /// <summary>
    /// Suicide is expressed as a DeathEvent raised on the player's own event manager.
    /// </summary>
    public void OnSuicideButton () {
        if(player){
            player._eventMgr.Raise(new Events.Char.DeathEvent());
        }
    }

    public void OnLeaveGameButoon(){
        PhotonNetwork.LeaveRoom();
        Application.LoadLevel("MainMenu");
        UIManager.inst.DisableAll();
        UIManager.inst._mainMenu.Draw(true);
        player.userInput.SetCursorLock(false);
    }

    /// <summary>
    /// Disables every UI part except the in-game menu, then draws it only if it is not already
    /// enabled.
    /// </summary>
    public void DeactivateAllButIngameMenu(){
        UIManager.inst.DisableAll(UIManager.inst._inGameMenu);
        if(!UIManager.inst._inGameMenu.enabled){
            UIManager.inst._inGameMenu.Draw(true);
        }
    }

    [System.Serializable]
    public class ActualStatus{
        public Text xpText;
        public Text classText;
        public Text sideTxt;
    }

    [System.Serializable]
    public class MasterClientButtons{
        public Button _AddbotButton;
        public Button _RemoveBotButton;
    }

    
}
