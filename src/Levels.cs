/*
 * Scene name constants, so every level load uses one spelling.
 */
using UnityEngine;

public class Levels : MonoBehaviour 
{
    public const string _test = "Test";
    public const string _empty = "Empty";
    public const string _mainMenu = "MainMenu";
}
