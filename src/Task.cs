using System.Collections;

/// <summary>
/// A coroutine that a plain class can start, pause, resume and stop, and ask whether it is still
/// running. It runs on the CoroutineProvider.
/// </summary>
public class Task
{
    IEnumerator m_Routine;
    bool m_Running;
    bool m_Paused;
    bool m_Stopped;

    public Task(IEnumerator routine, bool autoStart = true)
    {
        m_Routine = routine;
        if (autoStart)
        {
            Start();
        }
    }

    /// <summary>
    /// True from Start until the routine ends or is stopped, paused or not.
    /// </summary>
    public bool Running
    {
        get { return m_Running; }
    }

    public bool Paused
    {
        get { return m_Paused; }
    }

    public void Start()
    {
        if (m_Running || m_Stopped)
        {
            return;
        }
        m_Running = true;
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Run());
    }

    /// <summary>
    /// Ends the routine where it is; it does not run again.
    /// </summary>
    public void Stop()
    {
        m_Stopped = true;
        m_Running = false;
    }

    public void Pause()
    {
        m_Paused = true;
    }

    public void Unpause()
    {
        m_Paused = false;
    }

    /// <summary>
    /// The routine takes its first step on the frame after Start.
    /// </summary>
    IEnumerator Run()
    {
        yield return null;
        while (!m_Stopped)
        {
            if (m_Paused)
            {
                yield return null;
            }
            else if (m_Routine != null && m_Routine.MoveNext())
            {
                yield return m_Routine.Current;
            }
            else
            {
                break;
            }
        }
        m_Running = false;
    }
}
