using System.Collections;
using UnityEngine;

// A coroutine run on JobManager.instance, so it outlives its caller and can be started, paused and killed by handle.
public class Job
{
    IEnumerator _routine;
    JobManager _host;
    bool _running;
    bool _paused;
    int _run; // bumped by Start and kill, so a killed loop stops at its next step

    public Job(IEnumerator routine, bool shouldStart = true)
    {
        _routine = routine;
        if (shouldStart)
            Start();
    }

    public static Job make(IEnumerator routine, bool shouldStart = true)
    {
        return new Job(routine, shouldStart);
    }

    // False before Start, after the coroutine ends or is killed, and once its host is gone.
    public bool running
    {
        get { return _running && _host != null; }
    }

    public void Start()
    {
        _paused = false;
        if (running)
            return;
        _running = true;
        _host = JobManager.instance;
        _host.StartCoroutine(Run(++_run));
    }

    public void pause()
    {
        _paused = true;
    }

    public void kill()
    {
        _running = false;
        _paused = false;
        _run++;
    }

    IEnumerator Run(int run)
    {
        yield return null; // Sense.OnEnable makes its job before Sense.Start sets ai, which Perspective.Do reads at its first step
        while (run == _run)
        {
            if (_paused)
            {
                yield return null;
                continue;
            }
            bool more = false;
            try { more = _routine.MoveNext(); }
            finally { if (!more && run == _run) _running = false; } // also when the routine throws
            if (!more)
                yield break;
            yield return _routine.Current;
        }
    }
}
