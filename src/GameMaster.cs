/*
 * Keeps one persistent instance that runs the round cycle over Photon. When a gameplay scene
 * loads, only the master client starts two coroutines: one asks the current gamemode to count
 * points on a timer, and one polls whether the round is finished. When the round ends, the master
 * compares the room scores, broadcasts a round-end event, sets the status to RoundFinished and
 * counts down the shared "TTSR" room property. At zero it restarts the gamemode round and sets
 * RoundStarted again. Status changes go through buffered RPCs, so every client holds the same
 * ActGamestatus.
 */
using Events;
using Events.Game;
using FPS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMaster : Photon.MonoBehaviour
{
    private static GameMaster _inst;

    public static GameMaster inst
    {
        // The lookup is lazy: it searches the scene once, makes any instance it finds persistent,
        // and returns null if none exists.
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType<GameMaster>();
                if (_inst != null)
                {
                    DontDestroyOnLoad(_inst.gameObject);
                }
            }

            return _inst;
        }
    }

    public EventManager eventManager = new EventManager();

    public GameStatus ActGamestatus { get; private set; }

    private void Awake()
    {
        // The getter may already find this object, which leaves it kept and persistent; any other
        // copy (for example one in a reloaded scene) destroys itself.
        if (inst == null)
        {
            _inst = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (inst != this)
        {
            Destroy(gameObject);
        }

        // Starting as RoundFinished keeps the point counting and finish checks idle until the
        // master sets RoundStarted.
        ActGamestatus = FPS.GameStatus.RoundFinished;
    }

    private void OnLevelWasLoaded(int level)
    {
        if (Application.loadedLevelName == "MainMenu" || Application.loadedLevelName == "Empty")
        {
            StopAllCoroutines();
        }
        else
        {
            Debug.Log("ISMASTER");
            Debug.Log("OnLevelWasLoaded");
            if (PhotonNetwork.isMasterClient)
            {
                // Stopping first keeps loops from an earlier level from running twice.
                StopAllCoroutines();
                StartCoroutine(UpdateRoundConditions());
                StartCoroutine(CountPoints());
                SetGameStatusNETMaster(GameStatus.RoundStarted);
            }
        }
    }

    private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        if (PhotonNetwork.isMasterClient)
        {
            Debug.Log("OnMasterClientSwitched");
            // The client that becomes master starts its own point and finish loops.
            StartCoroutine(UpdateRoundConditions());
            StartCoroutine(CountPoints());
        }
    }

    private void OnJoinedRoom()
    {
    }

    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {
    }

    private IEnumerator CountPoints()
    {
        // The gamemode is read once, when the coroutine starts; if the cast fails, the loop just
        // waits 1 s per pass and does nothing.
        GamemodeObj gmObj = GamemodeManager.CurrentGamemode as GamemodeObj;
        float updateRate = 1f;
        if (gmObj)
        {
            // For example, a _pointsRate of 0.5 counts points twice a second while the round runs.
            updateRate = gmObj._pointsRate;
        }
        while (true)
        {
            if (gmObj && ActGamestatus == GameStatus.RoundStarted)
            {
                gmObj.CountPoints();
            }
            yield return new WaitForSeconds(updateRate);
        }
    }

    private IEnumerator UpdateRoundConditions()
    {
        bool isRoundOver = false;
        int winnerSide = 0;
        while (!isRoundOver)
        {
            // While not RoundStarted, each pass waits one frame; while started, the check runs
            // about once a second (1 s plus one frame).
            if (ActGamestatus == GameStatus.RoundStarted)
            {
                if (GamemodeManager.CurrentGamemode.IsRoundFinished())
                {
                    // The scores are taken from room properties as ints; a tie leaves winnerSide
                    // at 0 (for example BS 5 and RS 3 give 1, 3 and 5 give 2, 4 and 4 give 0).
                    int allieScore = (int)PhotonNetwork.room.customProperties["BS"];
                    int axisScore = (int)PhotonNetwork.room.customProperties["RS"];
                    if (allieScore > axisScore)
                    {
                        winnerSide = 1;
                    }
                    else if (allieScore < axisScore)
                    {
                        winnerSide = 2;
                    }
                    // The end event is sent unbuffered before the status change; the loop then
                    // ends, and RestartRound starts a new one.
                    photonView.RPC("RaiseRoundEndEventRPC", PhotonTargets.AllViaServer, winnerSide);
                    SetGameStatusNETMaster(GameStatus.RoundFinished);
                    StartCoroutine(RoundRestartCounter());
                    isRoundOver = true;
                }
                yield return new WaitForSeconds(1f);
            }
            yield return null;
        }
    }

    private IEnumerator RoundRestartCounter()
    {
        // The value 100 only lets the loop start; the real remaining time comes from "TTSR". Each
        // frame the stored value is reduced by the frame time, clamped at 0 and written back, so
        // every client sees the countdown.
        float timeLeft = 100;
        float timeToRoundRestart = 20;
        while (timeLeft > 0)
        {
            if (PhotonNetwork.room.customProperties.ContainsKey("TTSR"))
            {
                timeLeft = (float)PhotonNetwork.room.customProperties["TTSR"];
                timeLeft -= Time.deltaTime;
                if (timeLeft < 0) timeLeft = 0;
                ExitGames.Client.Photon.Hashtable newProp = new ExitGames.Client.Photon.Hashtable();
                newProp.Add("TTSR", (timeLeft));

                PhotonNetwork.room.SetCustomProperties(newProp);
            }
            yield return null;
        }

        ExitGames.Client.Photon.Hashtable newPropReset = new ExitGames.Client.Photon.Hashtable();
        // After reaching zero, "TTSR" is reset to 20 for the next round.
        newPropReset.Add("TTSR", timeToRoundRestart);

        PhotonNetwork.room.SetCustomProperties(newPropReset);
        RestartRound();
    }

    private void RestartRound()
    {
        // The order is: reset the gamemode, start a new finish check (it stays idle until the
        // status changes), send the buffered start event, then set RoundStarted.
        GamemodeManager.CurrentGamemode.RestartRound();
        StartCoroutine(UpdateRoundConditions());
        photonView.RPC("RaiseRoundStartEventRPC", PhotonTargets.AllBufferedViaServer);
        SetGameStatusNETMaster(GameStatus.RoundStarted);
    }

    [RPC]
    protected void RaiseRoundEndEventRPC(int winnerSide)
    {
        // Each client turns the int back into Side and raises the event for local listeners.
        eventManager.Raise(new Events.Game.GameStatusChanged(GameStatus.RoundFinished, (Side)winnerSide));
        Debug.Log("ROUNDFINISHEDRPC");
    }

    [RPC]
    protected void RaiseRoundStartEventRPC()
    {
        eventManager.Raise(new Events.Game.GameStatusChanged(GameStatus.RoundStarted));
        Debug.Log("RaiseRoundStartEventRPC");
    }

    public void SetGameStatusNETMaster(GameStatus newGameSatus)
    {
        // On other clients this call does nothing; the buffered RPC also reaches players who join
        // later.
        if (PhotonNetwork.isMasterClient)
            photonView.RPC("SetGameStatusRPC", PhotonTargets.AllBufferedViaServer, (int)newGameSatus);
    }

    [RPC]
    private void SetGameStatusRPC(int gameStatus)
    {
        // This is the only place ActGamestatus changes after Awake.
        ActGamestatus = (GameStatus)gameStatus;
    }

    public void QuitApplication()
    {
        Application.Quit();
    }

    public void SetFullScreen()
    {
        Screen.fullScreen = true;
    }
}
