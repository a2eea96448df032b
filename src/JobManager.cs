/*
 * Provides a JobManager singleton that is found in the scene, or created on a new GameObject if
 * none exists, plus a coroutine helper that keeps a Job running for a set duration.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JobManager : MonoBehaviour
{
    /*
	 * Singleton
	 */

    public JobManager()
    {
    }

    private static JobManager _instance = null;

    public static JobManager instance
    {
        get
        {
            if (!_instance)
            {
                // search for an existing instance
                _instance = FindObjectOfType(typeof(JobManager)) as JobManager;

                if (!_instance)
                {
                    // make one if none found...
                    GameObject newManager = new GameObject("JobManager");
                    _instance = newManager.AddComponent<JobManager>();
                }
            }

            return _instance;
        }
    }

    /*
	 * Useful tools
	 */

    public static IEnumerator DoJobOverTime(Job j, float duration)
    {
        // Each frame it restarts the job if it stopped, until the summed frame time reaches
        // duration, then pauses it; a duration of 2 runs about 2 seconds of frames.
        float t = 0;
        while (t < duration)
        {
            if (!j.running)
                j.Start();
            t += Time.deltaTime;
            yield return null;
        }
        j.pause();
        t = 0;
    }

    private void OnApplicationQuit()
    {
        // Clearing the cache means a later call to instance searches again or builds a new
        // manager.
        _instance = null;
    }
}
