/*
 * Keeps one persistent instance that sends kill notifications through Photon. Each client adds a
 * killfeed entry. The client whose own player name matches the victim also shows a personal
 * "Killed by" message, with the killer's name in red.
 */
using UnityEngine;

public class InfoManager : Photon.MonoBehaviour
{
    private static InfoManager _inst;

    public static InfoManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType<InfoManager>();
                if (_inst != null)
                {
                    DontDestroyOnLoad(_inst.gameObject);
                }
            }

            return _inst;
        }
    }

    private void Awake()
    {
        if (inst == null)
        {
            _inst = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (inst != this)
        {
            Destroy(gameObject);
        }
    }

    public void SpwanKillEventNET(string killer, string killed, FPS.Side killerSide, FPS.Side victimSide)
    {
        // Sides travel as ints; the RPC is unbuffered, so players who join later get no earlier
        // entries.
        photonView.RPC("KillEventRPC", PhotonTargets.All, killer, killed, (int)killerSide, (int)victimSide);
    }

    [RPC]
    private void KillEventRPC(string killer, string killed, int killerSide, int vicitimSide)
    {
        UIKillfeed.inst.SpwanKillMessage(killer, killed, killerSide, vicitimSide);
        // The victim is matched by name string.
        if (killed == NetworkManager.inst.myPlayer._name)
        {
            Debug.Log("SAME NAME");
            string[] text = { "Killed", "by", killer };
            Color[] colors = { Color.white, Color.white, Color.red };
            UIPersonalInfo.inst.SpwanMsg(text, colors);
        }
    }
}
