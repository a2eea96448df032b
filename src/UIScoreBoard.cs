/*
 * Scoreboard listing every character in the game with kills and deaths, split into an axis and an
 * allies column. UpdateScoreBoard throws away all rows and rebuilds them from
 * CharacterManager.charsInGame; it runs when the board is drawn, when a level loads and on each
 * kill while the board is active. Round status events show the leave button, restart timer and
 * winner text when a round finishes and hide them when a new one starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Row component holding the three texts one character fills.
/// </summary>
public class ScoreEntry : MonoBehaviour {
    public Text name;
    public Text kills;
    public Text death;
}

public class UIScoreBoard : UISubManager {

    public RectTransform axis;
    public RectTransform allies;
    public GameObject scoreEntryPrefab;
    public GameObject leaveGameButton;

    public float xStartPos;

    List<ScoreEntry> scoreEntrys = new List<ScoreEntry>();
    public float yStartPos = 160;
    public float yPadding = 5;

    [SerializeField]
    WinnerInfo _winnerinfo;

    [System.Serializable]
    public class RoundRestartTimer
    {
        public Text _txt;
        public RectTransform _parent;

        public bool _run;

        /// <summary>
        /// Counts down from the room's "TTSR" custom property, read each frame and shown with two
        /// decimals; the starting 100 only keeps the loop running until that property exists. The
        /// value must be a boxed float or the cast throws. Once it reaches zero or less the panel
        /// hides.
        /// </summary>
        public IEnumerator Run()
        {
            _parent.gameObject.SetActive(true);
            float tLeft = 100f;

            while (tLeft > 0.0f) {

                if(PhotonNetwork.room.customProperties.ContainsKey("TTSR")) {
                    tLeft = (float)PhotonNetwork.room.customProperties["TTSR"];
                    _txt.text = tLeft.ToString("0.00");
                }

               
                yield return null;
            }

            _parent.gameObject.SetActive(false);
        }
    }

    public RoundRestartTimer _roundRestartTimer = new RoundRestartTimer();

    [System.Serializable]
    public class WinnerInfo
    {
        public GameObject parent;
        public Text winnerTxt;
    }

    protected override void Start()
    {
        base.Start();
        // Starts hidden along with the round-end widgets.
        Draw(false);
        leaveGameButton.gameObject.SetActive(false);
        _roundRestartTimer._parent.gameObject.SetActive(false);
        _winnerinfo.parent.SetActive(false);
        // Subscribed in Start and never removed, so status changes reach the board even while it
        // is disabled, unlike kill events, which only arrive while it is enabled.
        GameMaster.inst.eventManager.AddListener<Events.Game.GameStatusChanged>(OnGamestatusChanged);
    }

    void OnEnable()
    {
        GameMaster.inst.eventManager.AddListener<Events.Game.CharKilledEvent>(OnCharKilled);
    }

    void OnDisable()
    {
        GameMaster.inst.eventManager.RemoveListener<Events.Game.CharKilledEvent>(OnCharKilled);
    }

    void OnLevelWasLoaded(int level)
    {
        UpdateScoreBoard();
    }

    public override void InitializeOnPlayerActive(Player.PlayerController player)
    {
        base.InitializeOnPlayerActive(player);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void Draw(bool show)
    {
        base.Draw(show);

        if (show)
        {
            UpdateScoreBoard();
        }
    }

    public Character[] charsInScene;

    public void UpdateScoreBoard()
    {
        DeletAllEntries();
        // Rows are cleared even without a CharacterManager, leaving the board empty.
        if(CharacterManager.inst == null) {
            return;
        }
        int axisRowCount = 0;
        int alliesRowCount = 0;
        charsInScene = CharacterManager.charsInGame;
        foreach (Character character in charsInScene)
        {
          
            GameObject go = Instantiate(scoreEntryPrefab);
            RectTransform rt = go.GetComponent<RectTransform>();

            if (character._mySide == FPS.Side.Axis)
            {
                go.transform.parent = axis;
                // Rows stack down from yStartPos in their own column, offset by yPadding: with
                // yStartPos 160, 20 unit rows and padding 5, rows go to 155, 135 and 115.
                rt.anchoredPosition = new Vector2(0, (yStartPos + (axisRowCount * -rt.rect.height)) - yPadding);
                axisRowCount++;
            }
            else if (character._mySide == FPS.Side.Allies)
            {
                go.transform.parent = allies;
                rt.anchoredPosition = new Vector2(0, (yStartPos + (alliesRowCount * -rt.rect.height)) - yPadding);
                alliesRowCount++;
            }

            // Assigning transform.parent keeps the world transform, so the scale is reset.
            rt.localScale = new Vector3(1, 1, 1);

            ScoreEntry newEntry = go.GetComponent<ScoreEntry>();

            scoreEntrys.Add(newEntry);
        newEntry.name.text = character._name;
        newEntry.kills.text = character.stats.killCount.ToString();
        newEntry.death.text = character.stats.deathCount.ToString();


        // The player controller owned by the Photon master client gets a "[GM]" suffix.
        if (character as Player.PlayerController && character.photonView.owner == PhotonNetwork.masterClient)
        {
            newEntry.name.text = character._name + "[GM]";
        }


        // The local player's row is green and every other row white.
        if (character == NetworkManager.inst.myPlayer)
        {
            newEntry.GetComponent<Image>().color = Color.green;
        }
        else
        {
            newEntry.GetComponent<Image>().color = Color.white;
        }


        }

    }

    void DeletAllEntries()
    {
        foreach (var item in scoreEntrys)
        {
            if (item.gameObject != null)
            {
                Destroy(item.gameObject);
            }
        }
        scoreEntrys.Clear();
    }

    void OrderKills()
    {
    }
    // --------------------EVENTS ------------------

    void OnCharKilled(Events.Game.CharKilledEvent e)
    {
        // Kill events are ignored while the board is hidden; Draw(true) rebuilds the rows when it
        // is shown again.
        if(this.gameObject.activeInHierarchy){
            UpdateScoreBoard();
        }
    }

    void OnGamestatusChanged(Events.Game.GameStatusChanged e)
    {


        if (e._actStatus == FPS.GameStatus.RoundFinished) {
            leaveGameButton.SetActive(true);
            _roundRestartTimer._parent.gameObject.SetActive(true);

            Debug.Log(_winnerinfo);
            _winnerinfo.parent.SetActive(true);
            _winnerinfo.winnerTxt.text = e._lastWinner.ToString() + " won";
        }
        else if(e._actStatus == FPS.GameStatus.RoundStarted)
        {
            leaveGameButton.SetActive(false);
            _roundRestartTimer._parent.gameObject.SetActive(false);
            _winnerinfo.parent.SetActive(false);
        }
	}
}
