/*
 * Shows the team-deathmatch respawn countdown and reveals the respawn button once SpwanController
 * reports no time left. Activation hides the button and enables the component so Update runs, and
 * deactivation disables it. A click spawns the player at a random point from the current
 * GamemodeTD and hides the respawn UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRespwanTDM : UIGamemodeSpecific
{

    public Text respwanTime;
    public Button respwanButton;

    private float currentRespwanTime;
    GamemodeTD gmTD;

    // Use this for initialization
    void Start()
    {

    }


    public override void InitializeOnPlayerActive(Player.PlayerController player)
    {
        
        base.InitializeOnPlayerActive(player);

    }

    // Update is called once per frame
    void Update()
    {

        float timeLeft = SpwanController.inst.TimeToRespwan;
        if (timeLeft > 0)
            respwanTime.text = SpwanController.inst.TimeToRespwan.ToString("0.00");
        // Only an exact 0 reveals the button; a negative value changes neither the text nor the
        // button.
        if(timeLeft == 0 && !respwanButton.gameObject.activeInHierarchy)
        {
            respwanTime.text = 0.ToString("0.00");
            respwanButton.gameObject.SetActive(true);
        }



    }


    public override void OnActivated()
    {
        base.OnActivated();
        base.enabled = true;
        respwanButton.gameObject.SetActive(false);

    }
    public override void OnDeactivated()
    {
        base.OnDeactivated();
        base.enabled = false;
    }

    public void OnRespwanButtonClicked()
    {


        gmTD = GamemodeManager.CurrentGamemode as GamemodeTD;
        if (gmTD)
        {
            NetworkManager.inst.SpwanWorldPlayerNET(gmTD.GetRandomSpwanPoint(), Quaternion.identity, PhotonNetwork.player);
            // The UIManager is looked up by tag on each click.
            GameObject.FindGameObjectWithTag("UIManager").GetComponent<UIManager>()._respwan.Draw(false);
        }
        else
            Debug.LogError("GAMEMODE NOT COULDNT BE FOUND");
    }
}
