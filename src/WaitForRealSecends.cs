using System.Collections;
using UnityEngine;

/// <summary>
/// Waits the given seconds of real time, whatever Time.timeScale is.
/// </summary>
public class WaitForRealSecends : IEnumerator
{
    readonly float m_EndTime;

    public WaitForRealSecends(float seconds)
    {
        m_EndTime = Time.realtimeSinceStartup + seconds;
    }

    public object Current
    {
        get { return null; }
    }

    public bool MoveNext()
    {
        return Time.realtimeSinceStartup < m_EndTime;
    }

    public void Reset()
    {
    }
}
