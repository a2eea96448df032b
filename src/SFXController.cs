using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene-wide sound player; inst points at the last instance to run Awake.
/// </summary>
public class SFXController : Photon.MonoBehaviour
{
    public static SFXController inst;

    /// <summary>
    /// Prefab that gets meat and potatoes: playing and auto-recycling sounds
    /// </summary>
    public GameObject soundObjPrefab;

    /// <summary>
    /// Put sound files here.
    /// </summary>
    public AudioClip[] GameSounds;

    /// <summary>
    /// A never-necessary variable, just has to correspond with the total number of sounds being used
    /// </summary>
    private int totalSounds;

    /// <summary>
    /// A variable created to hold playing/free sound objects in the pool system during runtime
    /// </summary>
    private ArrayList soundObjectList;

    /// <summary>
    /// cached reference to current sound being worked on
    /// </summary>
    private SoundObjectPool tempSoundObj;

    public List<Vector3> testList = new List<Vector3>();

    public float volume = 1;

    public string gamePrefsName = "DefaultGame";

    public void Awake()
    {
        //create a singleton
        inst = this;
        // The list index of each clip matches its index in GameSounds, which is what the RPC index
        // refers to.
        soundObjectList = new ArrayList();

        //loop through each target sound file, add to the pool as sound object
        foreach (var gameSound in GameSounds)
        {
            //intermediate object
            tempSoundObj = new SoundObjectPool(gameSound, gameSound.name, volume, soundObjPrefab);

            //create a pool from the pool manager that can be accessed when soundobjects are generated in gameplay
            ObjectPoolExtensions.CreatePool(soundObjPrefab);

            //each item gets added to the array as itself
            soundObjectList.Add(tempSoundObj);
            //count the total number being added
            totalSounds++;
        }
    }

    private void Start()
    {
    }

    private void OnLevelWasLoaded(int level)
    {
        // The pool is torn down and rebuilt after each level load so it doesn't hold instances
        // from the unloaded scene.
        ObjectPoolExtensions.DestroyAll(soundObjPrefab);
        ObjectPoolExtensions.CreatePool(soundObjPrefab);
    }

    /// <param name="anIndexNumber">When the game is first loaded, all the sounds get loaded into an array in the order you placed them in the editor (starting at 0 of course)</param>
    /// <param name="aPosition">A vector 3, usually transform.position is drag it in or something since it will usually be playing from your current position or something</param>
    public void PlaySoundByIndexNET(int anIndexNumber, Vector3 aPosition)
    {
        // Sent to all clients, the sender included, so every client plays the sound at the same
        // position.
        photonView.RPC("PlaySoundByIndexRPC", PhotonTargets.All, anIndexNumber, aPosition);
    }

    [RPC]
    protected void PlaySoundByIndexRPC(int anIndexNumber, Vector3 aPosition)
    {
        // An index past the end falls back to the last sound instead of throwing.
        if (anIndexNumber >= soundObjectList.Count)
        {
            Debug.LogWarning("BaseSoundController>Trying to do PlaySoundByIndex with invalid index number. Playing last sound in array, instead.");
            anIndexNumber = soundObjectList.Count - 1;
        }

        tempSoundObj = (SoundObjectPool)soundObjectList[anIndexNumber];
        tempSoundObj.PlaySound(aPosition);
    }
}
