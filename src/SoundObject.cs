using System.Collections;
using UnityEngine;

public class SoundObject : MonoBehaviour
{
    public AudioSource audiosource;

    private bool initialized;

    private void Awake()
    {
        audiosource = GetComponent<AudioSource>();
    }

    private void Start()
    {
    }

    public void PlaySound(AudioClip clip)
    {
        if (audiosource == null)
        {
            audiosource = GetComponent<AudioSource>();
        }
        audiosource.clip = clip;
        StartCoroutine(PlaySound());
    }

    private void OnDisable()
    {
        // Stops a pending recycle timer when the object is disabled or returned to the pool.
        StopAllCoroutines();
    }

    private void OnEnable()
    {
    }

    /// <summary>
    /// Starts playing a sound on next update
    /// </summary>
    /// <returns></returns>
    private IEnumerator PlaySound()
    {
        // Waits one frame after the clip is assigned before playing.
        yield return null;
        audiosource.Play();
        StartCoroutine(RecycleTimer());
    }

    /// <summary>
    /// Attached to AudioSource, recycles once the sound is finished
    /// </summary>
    /// <returns></returns>
    private IEnumerator RecycleTimer()
    {
        // An instance lives 0.2 seconds plus the clip length, or 3.2 seconds if no clip is set.
        yield return new WaitForSeconds(0.2f);
        float waitTime = 3f; //default max wait time

        if (audiosource.clip)
        {
            waitTime = audiosource.clip.length;
        }

        yield return new WaitForSeconds(waitTime); //stay alive while sound is playing

        gameObject.Recycle();
    }
}
