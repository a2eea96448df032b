/*
 * Tag string constants for tag comparisons such as Helper.GetRootFromTag, so each tag is spelled
 * in one place.
 */
using UnityEngine;

public class Tags : MonoBehaviour
{
    public const string uiManager = "UIManager";
    public const string playerEgo = "Player_EGO";
    public const string player = "Player";
    public const string metal = "Metal";
    public const string wood = "Wood";
    public const string concrete = "Concrete";
    public const string gameMaster = "GameMaster";
    public const string terrain = "Terrain";
    public const string character = "Character";
    public const string sun = "Sun";
    public const string deathCam = "DeathCam";
}
