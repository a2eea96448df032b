/*
 * Whenever a scene finishes loading, immediately loads the scene named MainMenu.
 */
using UnityEngine;

public class GoAheadeAfterSceneLoad : MonoBehaviour {

    void OnLevelWasLoaded(int i)
    {
        Application.LoadLevel("MainMenu");
    }
}
