/*
 * Shows the lobby's room list as rows built from ServerInfoPrefab and joins the selected room on
 * request. While inside the lobby, each Update adds a row for any room name not yet listed and
 * restacks all rows, or refreshes the player count on a row already listed. Rows are matched by
 * their displayed name text and are not removed by this code. The selection is set by UIServerInfo
 * clicks, highlighted every frame, and read by OnButtonJoinGame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIServerBrowser : UISubManager {

    public List<UIServerInfo> serverInfosList = new List<UIServerInfo>();
    public GameObject ServerInfoPrefab;
    public RectTransform serverInfoParent;
    public float yStartPos = 0;
    private float time = 0;
    public UIServerInfo selectedServerInfo { get; set; }

    protected override void Awake () {

        base.Awake();
	}

    protected override void Start () {

        base.Start();
        Draw(false);
    }

    public override void Draw(bool show)
    {
        base.Draw(show);
        if (show)
        {
        }
        else if (!show)
        {
        }
    }

	// Update is called once per frame
	void Update ()
    {
        UpdateServerBrowser();
        // Only the selected row shows its highlight; with no selection every highlight is off.
        foreach (var info in serverInfosList)
        {
            if (info == selectedServerInfo)
            {
                info.highlightImage.enabled = true;
            }
            else
            {
                info.highlightImage.enabled = false;
            }
        }
    }

    private void UpdateServerBrowser()
    {
        if (PhotonNetwork.insideLobby)
        {
            foreach (var info in PhotonNetwork.GetRoomList())
            {
                UIServerInfo tempInfo = null;
                if (!CheckIfServerAllreadyInList(info.name))
                {
                    // The map column gets the fixed text NO MAP; no map value is read from the
                    // room info.
                    CreateServerInfo(info.name, "NO MAP", info.playerCount + "/" + info.maxPlayers);
                    ReOrderServerInfos();
                }
                else
                {
                    // Not null here, because the existence check just matched the same name.
                    tempInfo = GeServerByName(info.name);
                    tempInfo.playerCount.text = info.playerCount + "/" + info.maxPlayers;
                }
            }
        }
    }

    private bool CheckIfServerAllreadyInList(string serverName)
    {
        foreach (var info in serverInfosList)
        {
            if (info.serverName.text == serverName)
            {
                return true;
            }
        }
        return false;
    }

    private UIServerInfo GeServerByName(string serverName)
    {
        foreach (var info in serverInfosList)
        {
            if (info.serverName.text == serverName)
            {
                return info;
            }
        }
        return null;
    }

    private void CreateServerInfo(string serverName, string mapName, string playerCount)
    {
        GameObject info = GameObject.Instantiate(ServerInfoPrefab);
        // Assigning parent this way keeps world-space scale, so the local scale is forced back to
        // 1 below.
        info.transform.parent = serverInfoParent.transform;
        RectTransform infoRT = info.GetComponent<RectTransform>();
        RectTransform parentRT = infoRT.parent.GetComponent<RectTransform>();
        infoRT.localScale = new Vector3(1, 1, 1);
        UIServerInfo tempServerInfo = info.GetComponent<UIServerInfo>();
        tempServerInfo.serverName.text = serverName;
        tempServerInfo.mapName.text = mapName;
        tempServerInfo.playerCount.text = playerCount;
        serverInfosList.Add(tempServerInfo);
    }

    private void ReOrderServerInfos()
    {
        int nr = 0;
        foreach (var info in serverInfosList)
        {
            RectTransform infoRT = info.GetComponent<RectTransform>();
            // A zero width delta makes the row exactly as wide as its anchors span.
            infoRT.sizeDelta = new Vector2(0, infoRT.sizeDelta.y);
            // Row n sits n row heights below yStartPos; with yStartPos 0 and rows 30 high, the
            // third row (nr 2) lands at y -60.
            infoRT.anchoredPosition = new Vector2(0, yStartPos + (nr * -infoRT.rect.height));
            nr++;
        }
    }

    void OnButtonCreateGame()
    {
    }

    public void OnButtonJoinGame()
    {
        if (selectedServerInfo == null)
            return;

        // Joins by the displayed name, which is the room name the row was created from.
        PhotonNetwork.JoinRoom(selectedServerInfo.serverName.text);
        Draw(false);
    }

}
