/*
 * Key names for values stored in PlayerPrefs, kept in one place for reading and writing.
 */
using UnityEngine;

public class PlayerPrefKey : MonoBehaviour
{
    public const string _userName = "UserName";
    public const string _volume = "Volume"; 
    public const string _mouseSensivity = "MouseSensivty";
    public const string _xp = "XP";
}
