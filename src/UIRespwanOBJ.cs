/*
 * Lists the capture areas held by the player's side as spawn buttons for the objective game mode.
 * The list is rebuilt when the panel is activated. It is also rebuilt on each area-captured event
 * that arrives while the object is active in the hierarchy, and that listener is registered only
 * while the component is enabled. Each rebuild destroys the previous buttons and creates one per
 * area, stacked downward. A click spawns the player at a random position in that area if
 * SpwanController allows it.
 */
using UnityEngine;
using FPS;
using UnityEngine.UI;
using System.Collections.Generic;


public class UIRespwanOBJ : UIGamemodeSpecific
{
    public GameObject RespwanButtonPref;
    public RectTransform parentRespwanButtons;
    public CaptureArea[] captureAreasOwned;

    private GamemodeObj gamemodeObj;
    List<GameObject> actButtons = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
    }
    void OnEnable()
    {
        GameMaster.inst.eventManager.AddListener<Events.Game.AreaCapturedEvent>(OnAreaCaptured);
    }
    void OnDisable()
    {

        GameMaster.inst.eventManager.RemoveListener<Events.Game.AreaCapturedEvent>(OnAreaCaptured);
    }

    protected override void Start()
    {
        base.Start();
        
    }

    public override void InitializeOnPlayerActive(Player.PlayerController player)
    {
       base.InitializeOnPlayerActive(player);

    }

    public void OnAreaCaptured(Events.Game.AreaCapturedEvent e)
    {
        if (gameObject.activeInHierarchy)
        {
            DrawRespwanButtons();
        }
    }

    public override void OnActivated()
    {
        Debug.Log("OnActivated");
        base.OnActivated();

        if (player)
        {
            DrawRespwanButtons();
        }
        else
            Debug.LogError("NO PLAYER ASSIGNED");

    }

    public override void OnDeactivated()
    {
        base.OnDeactivated();
        DeletAllButtons();

    }



    void DrawRespwanButtons()
    {
        DeletAllButtons();

        gamemodeObj = GamemodeManager.CurrentGamemode as GamemodeObj;
        // OnButtonClick indexes this field, which each rebuild replaces together with the buttons.
        captureAreasOwned = gamemodeObj.GetCaptureAreasFromSide(player._mySide, false).ToArray();
        for (int i = 0; i < captureAreasOwned.Length; i++)
        {
            GameObject newButton = Instantiate(RespwanButtonPref);

            newButton.transform.SetParent(parentRespwanButtons, false);
            actButtons.Add(newButton);

            Button newButtonButtonComp = newButton.GetComponent<Button>();
            Text newButtonTextComp = newButton.GetComponentInChildren<Text>();
            newButtonTextComp.text = captureAreasOwned[i].name;
            // Copying i gives each lambda its own index instead of the loop variable's final
            // value.
            int tempI = i;
            newButtonButtonComp.onClick.AddListener(() => { OnButtonClick(tempI); });



            RectTransform buttonRect = newButton.GetComponent<RectTransform>();
            // With buttons 30 units high they sit at 0, -35 and -65, because the single 5-unit gap
            // is added only after the first button.
            float locPos = i * -buttonRect.rect.height;
            if (i > 0)
                locPos -= 5f;

            buttonRect.anchoredPosition = new Vector2(0f, locPos);


        }

    }

    void DeletAllButtons()
    {

        foreach (var b in actButtons)
        {
            Destroy(b);
        }
        actButtons.Clear();
    }

    void OnButtonClick(int i)
    {

        if (SpwanController.inst.IsPlayerAllowedToSpwan())//Localised check
        {
            NetworkManager.inst.SpwanWorldPlayerNET(captureAreasOwned[i].GetRandomSpwanPos(), Quaternion.identity, PhotonNetwork.player);
            OnDeactivated();
        }
    }








}
