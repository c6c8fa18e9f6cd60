// Stand-in for the game-analytics plug-in's mission events. Nothing is sent: each event is
// recorded in memory, in order, for the host (Events, Clear).
using System.Collections.Generic;

public static class TDGAMission
{
    public class Event
    {
        /// <summary>"begin", "completed" or "failed".</summary>
        public string kind;
        public string missionId;
        /// <summary>Why a mission failed; null for the other kinds.</summary>
        public string cause;
    }

    static readonly List<Event> s_events = new List<Event>();

    public static void OnBegin(string missionId)
    {
        Record("begin", missionId, null);
    }

    public static void OnCompleted(string missionId)
    {
        Record("completed", missionId, null);
    }

    public static void OnFailed(string missionId, string cause)
    {
        Record("failed", missionId, cause);
    }

    /// <summary>The host's: the events given so far.</summary>
    public static IList<Event> Events { get { return s_events.AsReadOnly(); } }

    /// <summary>The host's: forgets the events.</summary>
    public static void Clear()
    {
        s_events.Clear();
    }

    static void Record(string kind, string missionId, string cause)
    {
        Event e = new Event();
        e.kind = kind;
        e.missionId = missionId;
        e.cause = cause;
        s_events.Add(e);
    }
}
