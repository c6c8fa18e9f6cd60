using System;
using UnityEngine;

/// <summary>
/// The server's clock. The server's time (Unix seconds) is set when the server tells it; between
/// settings it advances with the client's real time. Until the server first tells it, the
/// device's clock stands in.
/// </summary>
public class TimeManager : Singleton<TimeManager>
{
    static readonly DateTime s_Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    // The server's Unix time at the moment m_SetRealtime was read.
    double m_ServerSeconds;
    float m_SetRealtime;

    public TimeManager()
    {
        SetServerTime((DateTime.UtcNow - s_Epoch).TotalSeconds);
    }

    /// <summary>
    /// The server's time now, as a local date and time.
    /// </summary>
    public static DateTime ServerTime
    {
        get { return instance.GetServerTime(); }
    }

    /// <summary>
    /// Takes the server's time (Unix seconds) as it is now.
    /// </summary>
    public void SetServerTime(double serverSeconds)
    {
        m_ServerSeconds = serverSeconds;
        m_SetRealtime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// The server's time now in Unix seconds.
    /// </summary>
    public int GetServerSeconds()
    {
        return (int)Math.Floor(GetServerUnixTime());
    }

    /// <summary>
    /// The server's time now in Unix seconds, as the chat records stamp it.
    /// </summary>
    public uint GetServerTick()
    {
        return (uint)GetServerSeconds();
    }

    /// <summary>
    /// The server's time now, as a local date and time.
    /// </summary>
    public DateTime GetServerTime()
    {
        return s_Epoch.AddSeconds(GetServerUnixTime()).ToLocalTime();
    }

    /// <summary>
    /// The server's time of day: the time passed since the server's midnight (in the local time
    /// zone), as the daily time segments count it.
    /// </summary>
    public TimeSpan GetServerTime2()
    {
        return GetServerTime().TimeOfDay;
    }

    double GetServerUnixTime()
    {
        return m_ServerSeconds + (Time.realtimeSinceStartup - m_SetRealtime);
    }
}
