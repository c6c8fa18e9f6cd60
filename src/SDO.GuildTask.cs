using System.Collections.Generic;

namespace SDO
{
    /// <summary>
    /// What a guild task request asks: the member's tasks, or an action on one of them.
    /// </summary>
    public enum GuildTaskOpt
    {
        GetInfo = 0,
        Receive = 1,
        GiveUp = 2,
        Complete = 3,
        GetPrize = 4,
        Refresh = 5,
    }

    /// <summary>
    /// A request about the member's guild tasks; nTaskID names the task an action is on.
    /// </summary>
    public class RLSGuildTaskReq
    {
        public GuildTaskOpt opt;
        public int nTaskID;
    }

    /// <summary>
    /// GetInfo and Refresh give the member's tasks, today's accepted count against the daily
    /// number and the guild's theme songs; an action on one task gives that task as it is now.
    /// </summary>
    public class RLSGuildTaskResp
    {
        public int nErrorCode;
        public GuildTaskOpt opt;
        public int nTaskID;
        public GuildMemberTask task;
        public List<GuildMemberTask> arrTask = new List<GuildMemberTask>();
        public int nCurCount;
        public int nTotalCount;
        public List<GuildThemeMusic> arrThemeMusic = new List<GuildThemeMusic>();
    }

    /// <summary>
    /// A task of the member changed (its progress or its state).
    /// </summary>
    public class RLSGuildTaskUpdateNoti
    {
        public GuildMemberTask task;
    }
}
