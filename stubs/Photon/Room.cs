// Stand-in for PUN classic's rooms, players, options and ExitGames' Hashtable (Photon servers not available here).
using System.Collections.Generic;
using ExitGames.Client.Photon;

public class RoomInfo
{
    internal string roomName;
    internal byte max;
    internal int count;
    internal Hashtable props;

    internal RoomInfo(string name, byte maxPlayers, Hashtable properties)
    {
        roomName = name;
        max = maxPlayers;
        props = properties;
    }

    public string name { get { return roomName; } }
    public byte maxPlayers { get { return max; } }
    public int playerCount { get { return count; } }
    public Hashtable customProperties { get { return props; } }
}

public class Room : RoomInfo
{
    internal string[] lobbyKeys;
    internal int masterId;
    internal int nextActor = 1;

    internal Room(string name, byte maxPlayers, Hashtable properties, string[] lobbyProperties) : base(name, maxPlayers, properties)
    {
        lobbyKeys = lobbyProperties;
    }

    /// <summary>
    /// Values above 255 wrap here through the byte cast (300 becomes 44), whereas PUN clamps them
    /// to 255 with a warning; nothing is sent to a server.
    /// </summary>
    public new int maxPlayers { get { return max; } set { max = (byte)value; } }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.Merge(props, propertiesToSet);
        PhotonNetwork.Callback("OnPhotonCustomRoomPropertiesChanged", propertiesToSet);
    }

    internal RoomInfo ForLobby()
    {
        Hashtable shown = new Hashtable();
        foreach (string key in lobbyKeys)
            if (props.ContainsKey(key))
                shown[key] = props[key];
        RoomInfo info = new RoomInfo(roomName, max, shown);
        info.count = count;
        return info;
    }
}

public class RoomOptions
{
    public byte maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public class PhotonPlayer
{
    internal PhotonPlayer()
    {
        name = "";
        ID = -1;
        customProperties = new Hashtable();
    }

    public string name { get; set; }
    public int ID { get; internal set; }
    public Hashtable customProperties { get; private set; }
}

public enum DisconnectCause
{
    ExceptionOnConnect,
    DisconnectByServer
}

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set { base[key] = value; }
        }
    }
}

namespace ExitGames.Client.Photon.LoadBalancing
{
    internal class Placeholder
    {
    }
}
