/*
 * Looks up a class's player cap in the room's custom properties; Rifleman, Command and any class
 * whose key the room lacks get int.MaxValue instead.
 */
using FPS;

// Per-team class caps that UICreateGameMenu stores in the room properties.
public static class PUNroomExtension
{
    public static int GetAllowedClassCount(this Room room, Class c)
    {
        string key;
        switch (c)
        {
            case Class.Assault: key = "MCA"; break;
            case Class.Support: key = "MCS"; break;
            case Class.Recon: key = "MCR"; break;
            default: return int.MaxValue;
        }
        return room.customProperties.ContainsKey(key) ? (int)room.customProperties[key] : int.MaxValue;
    }
}
