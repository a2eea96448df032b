// Stand-in for PUN classic's PhotonNetwork (Photon servers not available here): an in-process server with one client, the local player.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    static List<Room> rooms;
    static List<Action> queue;
    static List<GameObject> instantiated;
    static Room current;
    static bool connecting;
    static int lastViewId;

    static PhotonNetwork()
    {
        Engine.OnReset += Clear;
        Engine.BeforeUpdate += Pump;
        Clear();
    }

    static void Clear()
    {
        rooms = new List<Room>();
        queue = new List<Action>();
        instantiated = new List<GameObject>();
        current = null;
        connecting = false;
        lastViewId = 0;
        player = new PhotonPlayer();
        connected = insideLobby = offlineMode = automaticallySyncScene = false;
        isMessageQueueRunning = true;
    }

    public static PhotonPlayer player { get; private set; }
    public static bool connected { get; private set; }
    public static bool insideLobby { get; private set; }
    public static bool offlineMode { get; set; }
    public static bool automaticallySyncScene { get; set; }
    public static bool isMessageQueueRunning { get; set; }
    public static Room room { get { return current; } }
    public static bool inRoom { get { return current != null; } }
    public static bool isMasterClient { get { return offlineMode || (current != null && current.masterId == player.ID); } }
    /// <summary>
    /// Null whenever this client isn't master in this stub; PUN gives the room's master player
    /// either way.
    /// </summary>
    public static PhotonPlayer masterClient { get { return isMasterClient ? player : null; } }
    /// <summary>
    /// Game time of this process in this stub; in PUN this is the server's clock, the same on every
    /// client in the room.
    /// </summary>
    public static double time { get { return Time.time; } }

    /// <summary>
    /// The game version is ignored and nothing goes over the network; PUN uses the version to keep
    /// clients of different builds apart.
    /// </summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connected || connecting)
            return false;
        connecting = true;
        Later(delegate
        {
            connecting = false;
            connected = true;
            Callback("OnConnectedToPhoton");
            insideLobby = true;
            Callback("OnJoinedLobby");
        });
        return true;
    }

    public static void Disconnect()
    {
        Later(delegate
        {
            if (!connected)
                return;
            if (current != null)
                LeaveNow();
            connected = insideLobby = false;
            Callback("OnDisconnectedFromPhoton");
        });
    }

    public static RoomInfo[] GetRoomList()
    {
        List<RoomInfo> list = new List<RoomInfo>();
        if (insideLobby)
            foreach (Room r in rooms)
                list.Add(r.ForLobby());
        return list.ToArray();
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (!CanOperate("CreateRoom"))
            return false;
        RoomOptions o = roomOptions ?? new RoomOptions();
        Hashtable props = new Hashtable();
        Merge(props, o.customRoomProperties);
        string[] lobbyKeys = o.customRoomPropertiesForLobby ?? new string[0];
        Later(delegate
        {
            if (!connected || current != null)
                return;
            if (Find(roomName) != null)
            {
                Callback("OnPhotonCreateRoomFailed", (object)new object[] { (short)32766, "A game with the specified id already exists." });
                return;
            }
            Room r = new Room(roomName, o.maxPlayers, props, lobbyKeys);
            rooms.Add(r);
            Join(r);
            Callback("OnCreatedRoom");
            Callback("OnJoinedRoom");
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        if (!CanOperate("JoinRoom"))
            return false;
        Later(delegate
        {
            if (!connected || current != null)
                return;
            Room r = Find(roomName);
            if (r == null || (r.max > 0 && r.count >= r.max))
            {
                object[] codeAndMsg = r == null ? new object[] { (short)32758, "Game does not exist" } : new object[] { (short)32765, "Game full" };
                Callback("OnPhotonJoinRoomFailed", (object)codeAndMsg);
                return;
            }
            Join(r);
            Callback("OnJoinedRoom");
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (current == null)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() called while not in a room.");
            return false;
        }
        Later(delegate
        {
            if (current == null)
                return;
            LeaveNow();
            insideLobby = true;
            Callback("OnJoinedLobby");
        });
        return true;
    }

    /// <summary>
    /// The interest group is ignored in this stub; in PUN it selects which group receives the
    /// object's updates.
    /// </summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        return Spawn(prefabName, position, rotation, null, false);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        return Spawn(prefabName, position, rotation, data, false);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
            return null;
        }
        return Spawn(prefabName, position, rotation, data, true);
    }

    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null)
            return;
        PhotonView[] views = targetGo.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0 || !views[0].isMine)
        {
            Debug.LogError("Failed to network-remove GameObject " + targetGo.name + ": it has no PhotonView or the client is neither its owner nor the MasterClient.");
            return;
        }
        instantiated.Remove(targetGo);
        UnityEngine.Object.Destroy(targetGo);
    }

    /// <summary>
    /// Only loads the scene in this stub; PUN's LoadLevel also pauses the message queue while the
    /// level loads.
    /// </summary>
    public static void LoadLevel(string levelName)
    {
        Application.LoadLevel(levelName);
    }

    public static void RemoveRPCs(PhotonPlayer targetPlayer)
    {
        // No RPC is kept buffered: with one client nobody joins later to receive it.
    }

    // Console / tests: a room opened in the lobby by another client, who has left it empty.
    internal static bool OpenRoom(string roomName, int maxPlayers)
    {
        if (Find(roomName) != null)
            return false;
        Room r = new Room(roomName, (byte)maxPlayers, new Hashtable(), new string[0]);
        r.nextActor = 2;
        rooms.Add(r);
        return true;
    }

    internal static void Callback(string method, params object[] args)
    {
        Engine.Broadcast(method, args);
        if (args.Length > 0)
            Engine.Broadcast(method);
    }

    internal static void Later(Action action)
    {
        queue.Add(action);
    }

    internal static bool CanSendRpc(string method)
    {
        if (current != null || offlineMode)
            return true;
        Debug.LogError("RPC \"" + method + "\" not sent: RPCs can only be sent in a room.");
        return false;
    }

    static void Pump()
    {
        if (!isMessageQueueRunning || queue.Count == 0)
            return;
        List<Action> now = queue;
        queue = new List<Action>();
        foreach (Action a in now)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    static bool CanOperate(string op)
    {
        if (connected && current == null)
            return true;
        Debug.LogError(op + " failed: the client is not connected, or is already in a room.");
        return false;
    }

    static Room Find(string roomName)
    {
        return rooms.Find(r => r.roomName == roomName);
    }

    static void Join(Room r)
    {
        player.ID = r.nextActor++;
        if (r.count == 0)
            r.masterId = player.ID;
        r.count++;
        current = r;
        insideLobby = false;
    }

    static void LeaveNow()
    {
        foreach (GameObject go in instantiated)
            if (go != null)
                UnityEngine.Object.Destroy(go);
        instantiated.Clear();
        current.count--;
        if (current.count == 0)
            rooms.Remove(current);
        current = null;
        player.ID = -1;
        Callback("OnLeftRoom");
    }

    static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, object[] data, bool scene)
    {
        if (current == null && !offlineMode)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
            return null;
        }
        GameObject prefab = Resources.Load(prefabName) as GameObject;
        PhotonView[] views = prefab == null ? new PhotonView[0] : prefab.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". It is not in Resources or has no PhotonView.");
            return null;
        }
        // Ids are set on the prefab's views before the copy, so Awake already sees them.
        int first = lastViewId + 1;
        foreach (PhotonView v in views)
            v.SetIds(++lastViewId, scene ? 0 : player.ID, first, data);
        GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
        foreach (PhotonView v in views)
            v.SetIds(0, 0, 0, null);
        instantiated.Add(go);
        return go;
    }

    internal static void Merge(Hashtable target, Hashtable changes)
    {
        if (changes == null)
            return;
        foreach (KeyValuePair<object, object> kv in changes)
        {
            if (kv.Value == null)
                target.Remove(kv.Key);
            else
                target[kv.Key] = kv.Value;
        }
    }
}
