using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A step of GVoiceManager's work, yielded from one of its coroutines: it runs Run, which waits for
/// the engine's callbacks with WaitFor, and ends when Run does. An IEnumerator that Run yields is
/// run in its place, within the same step.
/// </summary>
public abstract class VoiceTask : IEnumerator
{
    /// <summary>
    /// How long to wait for the engine's answer: the 10 seconds the manager gives it, and some.
    /// </summary>
    protected const float Timeout = 15f;

    Stack<IEnumerator> m_Routines;
    object m_Current;

    public object Current
    {
        get { return m_Current; }
    }

    public bool MoveNext()
    {
        if (m_Routines == null)
        {
            m_Routines = new Stack<IEnumerator>();
            m_Routines.Push(Run());
        }
        while (m_Routines.Count > 0)
        {
            IEnumerator routine = m_Routines.Peek();
            if (!routine.MoveNext())
            {
                m_Routines.Pop();
                continue;
            }
            IEnumerator inner = routine.Current as IEnumerator;
            if (inner != null)
            {
                m_Routines.Push(inner);
                continue;
            }
            m_Current = routine.Current;
            return true;
        }
        m_Current = null;
        return false;
    }

    public void Reset()
    {
    }

    /// <summary>
    /// The task's work.
    /// </summary>
    protected abstract IEnumerator Run();

    /// <summary>
    /// Waits a frame at a time until done is true or the seconds have passed (in real time).
    /// </summary>
    protected static IEnumerator WaitFor(Func<bool> done, float seconds)
    {
        float deadline = Time.realtimeSinceStartup + seconds;
        while (!done() && Time.realtimeSinceStartup < deadline)
        {
            yield return null;
        }
    }
}
