/*
 * Runs the objective-mode HUD: a capture bar while the player stands in a capture area,
 * world-anchored symbols over every capture area, team score bars and a list of area icons.
 * InitializeOnPlayerActive builds the symbols and icons and subscribes to the player's area enter
 * and leave events and to side changes. An area-captured event on the game event manager rebuilds
 * the symbols. Entering an area starts a job that refreshes the capture bar every 0.2 seconds
 * until leaving clears its flag. Symbols are repositioned each frame, icon colors are refreshed
 * each physics step, and scores are redrawn when Photon room properties change.
 */
using UnityEngine;
using System.Collections;
using FPS;
using Player;
using UnityEngine.UI;
using System.Collections.Generic;
using Events;
using Events.Char;
using Events.Game;

public class UIhudObj : UIGamemodeSpecific
{
    //  PUBLIC
    public Text captureStatus;
    public RectTransform captureValueTr;
    public RectTransform CapturingParent;

    public RectTransform redPointValueTr;
    public RectTransform bluePointValueTr;

    public RectTransform ThreeDHudParent;
    public Text redPointsTextComp;
    public Text bluePointsTextComp;

    [SerializeField]
      private CaptureAreasOverView        _areaOverview = new CaptureAreasOverView();

    public GameObject threeDhudSymbolPrefab;

    //PRIVATE

    private List<UIThreeDHudSymbol> threeDhudsymbols = new List<UIThreeDHudSymbol>();
    private RectTransform _canvasRect;


    private Job _updateCaptureAreaBarJOB;
    private bool showCaptureStatus;


    protected override void Awake()
    {
        base.Awake();
        // This canvas's size turns viewport positions into canvas positions for the symbols.
        _canvasRect = transform.root.GetComponentInChildren<Canvas>().GetComponent<RectTransform>();
    }

    protected override void Start()
    {
        base.Start();
        CapturingParent.gameObject.SetActive(false);

        // The listener is removed only in OnApplicationQuit.
        GameMaster.inst.eventManager.AddListener<AreaCapturedEvent>(OnCaptureAreaCaptured);

    }

    public override void InitializeOnPlayerActive(PlayerController player)
    {
        base.InitializeOnPlayerActive(player);
        UpdateThreeDHudData();
        _areaOverview.Init(player);

        player._eventMgr.AddListener<LeavCaptureAreaEvent>(OnCaptureAreaLeave);
        player._eventMgr.AddListener<EnterCaptureAreaEvent>(OnCaptureAreaEnter);

        player.ChangedTeamEvent += OnPlayerChangedSide;
    }

    //ON ACTIVATE = After client has been activated (enabled for the first time)
    public override void OnActivated()
    {
        base.OnActivated();
    }

    void OnApplicationQuit()
    {
        StopAllCoroutines();
        GameMaster.inst.eventManager.RemoveListener<AreaCapturedEvent>(OnCaptureAreaCaptured);
    }
    //UPDATE

    void Update()
    {
        if (player)
            UpdateCurrenThreeDHudSymbols();

    }

    void FixedUpdate()
    {
        if (player)
            _areaOverview.Update(player);
    }



    void OnCaptureAreaLeave(LeavCaptureAreaEvent e)
    {
        // Clearing showCaptureStatus ends the UpdateCaptureAreaBar loop at its next check.
        StopAllCoroutines();
        showCaptureStatus = false;
        CapturingParent.gameObject.SetActive(false);

    }
    void OnCaptureAreaEnter(EnterCaptureAreaEvent e)
    {
        showCaptureStatus = true;
        // A job still running from an earlier entry is killed, so only the new loop drives the
        // bar.
        if (_updateCaptureAreaBarJOB != null)
        {
            if (_updateCaptureAreaBarJOB.running)
            {

                _updateCaptureAreaBarJOB.kill();
            }
        }
        _updateCaptureAreaBarJOB = Job.make(UpdateCaptureAreaBar());
        CapturingParent.gameObject.SetActive(true);
        Debug.Log("OnCaptureAreaEnter");
    }
    void OnCaptureAreaCaptured(AreaCapturedEvent e)
    {
        UpdateThreeDHudData();
        Debug.Log("OnCaptureAreaCaptured");
    }

    IEnumerator UpdateCaptureAreaBar()
    {
        // The loop runs until OnCaptureAreaLeave clears the flag, updating the bar at most five
        // times a second.
        while (showCaptureStatus)
        {
            if (player._actCapturArea != null)
                SetCaptureBar();
            yield return new WaitForSeconds(0.2f);
        }
    }


    void UpdateThreeDHudData()
    {
        GamemodeObj gmObj = GamemodeManager.CurrentGamemode as GamemodeObj;

        if (!gmObj)
            return;

        // Symbols are rebuilt from scratch: old ones are destroyed, then each area gets a new
        // symbol colored friend or enemy from the player's side and the area's owner.
        CaptureArea[] capAreas = gmObj.GetCatpurebleAreasAll(true).ToArray();

        //Destroy currents
        foreach (UIThreeDHudSymbol s in threeDhudsymbols)
        {
            Destroy(s.rectTr.gameObject);
        }
        threeDhudsymbols.Clear();


        foreach (var c in capAreas)
        {
            GameObject newSymbol = Instantiate<GameObject>(threeDhudSymbolPrefab);
            RectTransform newSymbolRectTr = newSymbol.GetComponent<RectTransform>();
            // SetParent keeps the world transform, so the scale is reset to one afterwards; the
            // position is set each frame in UpdateCurrenThreeDHudSymbols.
            newSymbolRectTr.SetParent(ThreeDHudParent);
            newSymbolRectTr.localScale = Vector3.one;
            UIThreeDHudSymbol threeSymbolComp = newSymbol.GetComponent<UIThreeDHudSymbol>();
            threeSymbolComp.image.color = HelperFPS.GetFriendlyOrEnemyColor(player._mySide, c.ownedBy);
            threeSymbolComp.textComp.text = c.name;
            threeSymbolComp.captureArea = c;
            threeDhudsymbols.Add(threeSymbolComp);
        }
    }

    void UpdateCurrenThreeDHudSymbols()
    {
        if (threeDhudsymbols.Count <= 0)
            return;


        foreach (UIThreeDHudSymbol s in threeDhudsymbols)
        {
            // The tracked point is 6 units above the area's position.
            Vector3 viewPos = player.mainCam.WorldToViewportPoint(s.captureArea.transform.position + (new Vector3(0, 6, 0)));

            // Points behind the camera have negative z and would otherwise project mirrored onto
            // the screen, so they are pushed to infinity.
            if ((viewPos.z < 0))
                viewPos = new Vector3(Mathf.Infinity, Mathf.Infinity, Mathf.Infinity);

            //Hide symbol somewhere
            Vector2 canvasPos = new Vector2(Mathf.Infinity, Mathf.Infinity);


            // Only points with viewport x and y above 0 and at most 1 get a canvas position; the
            // rest stay at infinity, off screen. For example, viewport (0.5, 0.25) on an 800 by
            // 600 canvas gives (400, 150).
            if (viewPos.x > 0 && viewPos.y > 0)
                if (viewPos.x <= 1 && viewPos.y <= 1)
                {
                    canvasPos = new Vector2(viewPos.x * _canvasRect.sizeDelta.x, viewPos.y * _canvasRect.sizeDelta.y);
                }
            s.rectTr.anchoredPosition = canvasPos;


            Color symbolColor = s.image.color;
            // Symbols fade to 0.3 alpha while aiming and go back to 0.8 otherwise.
            if (player.isAiming)
                symbolColor.a = 0.3f;
            else
                symbolColor.a = 0.8f;

            s.image.color = symbolColor;
        }
    }


    /// <summary>
    /// Photon calls this by name on MonoBehaviours when room custom properties change.
    /// </summary>
    void OnPhotonCustomRoomPropertiesChanged() { UpdatePoints(); }

    void UpdatePoints()
    {
        int maxScore = 0;
        int blueScore = 0;
        int redScore = 0;


        float bluePercentage = 1f;
        float redPercentage = 1f;

        // A missing key leaves its score at 0. Each bar fraction is score over MP, so 30 of 120
        // gives 0.25.
        if (PhotonNetwork.room.customProperties.ContainsKey("MP"))
            maxScore = (int)PhotonNetwork.room.customProperties["MP"];

        if (PhotonNetwork.room.customProperties.ContainsKey("RS"))
            redScore = (int)PhotonNetwork.room.customProperties["RS"];



        if (PhotonNetwork.room.customProperties.ContainsKey("BS"))
            blueScore = (int)PhotonNetwork.room.customProperties["BS"];


        redPercentage = (float)redScore / (float)maxScore;
        bluePercentage = (float)blueScore / (float)maxScore;


        SetBarRelativeToAnch(redPercentage, redPointValueTr);
        SetBarRelativeToAnch(bluePercentage, bluePointValueTr);


        redPointsTextComp.text = redScore.ToString();
        bluePointsTextComp.text = blueScore.ToString();
    }

    void SetBarRelativeToAnch(float percantage, RectTransform rectTr)
    {
        // The width becomes a fraction of the parent's rect width and the height is unchanged:
        // 0.25 of a 200-wide parent gives 50.
        RectTransform parent = rectTr.transform.parent.GetComponent<RectTransform>();
        float parentWidth = parent.rect.width;

        rectTr.sizeDelta = new Vector2(percantage * parentWidth, rectTr.rect.height);

    }

    void SetCaptureBar()
    {
        CaptureArea actCapArea = player._actCapturArea;
        if(player._actCapturArea==null)
        {
            return;
        }
        // capturedValue is read as a 0 to 100 percentage, so 40 fills 0.4 of the parent.
        SetBarRelativeToAnch(player._actCapturArea.capturedValue * 0.01f, captureValueTr);
        Color imgCol = captureValueTr.GetComponent<Image>().color;
        // A full area shows ownership status first. Below full, red means neither ownedBy nor
        // pointsOwnerShip is the player's side, and blue means the area is unowned and
        // pointsOwnerShip is the player's side. Any other case, such as a partly filled area the
        // player's side owns, keeps the current color and text and only sets the alpha.
        if (actCapArea.capturedValue >= 100)//SET COLORS OWNED
        {
            if (actCapArea.ownedBy == player._mySide)
            {
                captureStatus.text = "Captured";
                imgCol = Color.blue;

            }
            else
            {
                imgCol = Color.red;
                captureStatus.text = "Owned by Enemy";
            }
        }
        else if (actCapArea.ownedBy != player._mySide && actCapArea.pointsOwnerShip != player._mySide) //Chck if area dosnt belong to player and he indeed try to capture
        {
            imgCol = Color.red;
            captureStatus.text = "Neutralizing...";

        }
        else if (actCapArea.ownedBy == Side.None && actCapArea.pointsOwnerShip == player._mySide)
        {
            imgCol = Color.blue;
            captureStatus.text = "Capturing...";

        }

        imgCol.a = 0.5f;
        captureValueTr.GetComponent<Image>().color = imgCol;

    }
    void OnPlayerChangedSide()
    {
        UpdateThreeDHudData();
    }

    [System.Serializable]
    public class CaptureAreasOverView
    {
        //Prefab
        //Parent
        //Symbols
        public GameObject _areaIconPrefab;
        public RectTransform _areaIconsParent;
        /// <summary>
        /// Maps each icon to the area whose color it shows; Update walks this map to recolor the
        /// icons.
        /// </summary>
        public Dictionary<UIAreaIcon, CaptureArea> _areaIconsDict = new Dictionary<UIAreaIcon, CaptureArea>();

        [SerializeField]
        private float _symbolAlpha = .5f;

        public void Init(PlayerController player)
        {
            // Icons from an earlier Init, e.g. the last game's, are destroyed before the dictionary
            // is cleared.
            foreach (UIAreaIcon icon in _areaIconsDict.Keys)
                Destroy(icon.gameObject);
            _areaIconsDict.Clear();

            GamemodeObj gmObj = GamemodeManager.CurrentGamemode as GamemodeObj;

            // Icons stack upward from 0. With 20-high icons and the 3-unit gap they sit at 0, 23
            // and 46, and the parent's height delta becomes -69.
            float iconsHeight = 0f;
            if (gmObj)
            {

                //Создание фона для значков-------------------------------------
                float areaIconDownTr = 3f;
                foreach (var c in gmObj.GetCatpurebleAreasAll(true))
                {
                    GameObject newSymbol = Instantiate<GameObject>(_areaIconPrefab);
                    UIAreaIcon newSymbolComponent = newSymbol.GetComponent<UIAreaIcon>();


                    // _rectTr is set in UIAreaIcon.Awake, which runs during Instantiate for an
                    // active prefab, so it is ready here.
                    newSymbolComponent._rectTr.SetParent(_areaIconsParent);
                    newSymbolComponent._rectTr.localScale = Vector3.one;

                    newSymbolComponent._txt.text = c.name;
                    newSymbolComponent._backgroundImg.color = FPS.HelperFPS.GetFriendlyOrEnemyColor(player._mySide, c.ownedBy);

                    newSymbolComponent._rectTr.anchoredPosition = new Vector2(0, iconsHeight);
                    iconsHeight += newSymbolComponent._rectTr.rect.height + areaIconDownTr;

                    _areaIconsDict.Add(newSymbolComponent, c);
                }
                _areaIconsParent.sizeDelta = new Vector2(_areaIconsParent.sizeDelta.x, -iconsHeight);
                //--------------------------------------------------------------------------

            }


        }
        public void Update(PlayerController player)
        {
            for (int i = 0; i < _areaIconsDict.Count; i++)
            {
                foreach (var c in _areaIconsDict)
                {


                    Color iconColor = c.Key._backgroundImg.color;

                    //If Color CaptureAreaColor до не заполнен
                    if (c.Value.capturedValue != c.Value.captureValueMax && c.Value.capturedValue != 0)
                    {
                        // A partly captured area blends from its owner's color toward
                        // superiorSide's color, using capturedValue as a percentage; at 25 the
                        // color is a quarter of the way. Empty or full areas show the plain owner
                        // color.
                        Color secondSideColor = HelperFPS.GetFriendlyOrEnemyColor(player._mySide, c.Value.superiorSide);
                        iconColor = Color.Lerp(HelperFPS.GetFriendlyOrEnemyColor(player._mySide, c.Value.ownedBy), secondSideColor, c.Value.capturedValue * 0.01f);

                    }
                    else
                        iconColor = HelperFPS.GetFriendlyOrEnemyColor(player._mySide, c.Value.ownedBy);


                    // The alpha is set after either branch, so every icon uses _symbolAlpha.
                    iconColor.a = _symbolAlpha;


                    c.Key._backgroundImg.color = iconColor;

                }
            }

        }
    }
}
