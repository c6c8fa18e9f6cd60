/*
 * Declares the task service's message ids and request and response classes, along with the
 * TaskInfo, ChapterStar and PlayerMissionList records they carry, all as public fields with no
 * behavior. Responses lead with an int nErrorCode, and every list starts empty at construction.
 */
using System;
using System.Collections.Generic;

namespace SDO
{
    /// <summary>
    /// Ids 3001 to 3003 cover only one notification and two responses; no other class here has an
    /// id.
    /// </summary>
    public enum MSGID_TASKSERVER
    {
        MSGID_TSK_COMPLETE_TASK_NOTI = 3001,
        MSGID_TSK_GET_PRIZE_RESP = 3002,
        MSGID_TSK_PLAYER_ACTION_RESP = 3003,
    }

    public class TSKCompleteTaskNoti
    {
        public int nTaskID;
        public int nTaskStar;
        public int nTaskGate;
        public int MissionResult;
        public int nActionScore;
        public List<ItemBase> arrPrizeList = new List<ItemBase>();
        /// <summary>
        /// The notification carries both the prizes and a full TaskInfo list, so a receiver can
        /// refresh its task states from it.
        /// </summary>
        public List<TaskInfo> arrTaskList = new List<TaskInfo>();
    }

    public class TSKFullStarPrizeReq
    {
        public int nType;
        public int nChapter;
        public int nBox;
    }

    public class TSKFullStarPrizeResp
    {
        public int nErrorCode;
        public List<ChapterStar> arrChapterBox = new List<ChapterStar>();
        public List<ItemBase> arrPrizeList = new List<ItemBase>();
    }

    public class TSKGetCompleteTaskReq
    {
        public long nRoleID;
    }

    public class TSKGetCompleteTaskResp
    {
        public int nErrorCode;
        public List<TaskInfo> arrTaskList = new List<TaskInfo>();
    }

    public class TSKGetPrizeResp
    {
        public int nErrorCode;
        public int nTaskID;
        public List<ItemBase> arrPrizeList = new List<ItemBase>();
        public List<TaskInfo> arrTaskList = new List<TaskInfo>();
    }

    public class TSKGetResetTaskUseReq
    {
        public long nRoleID;
    }

    public class TSKGetResetTaskUseResp
    {
        public int nErrorCode;
        public List<int> nResteUse = new List<int>();
    }

    public class TSKGetTaskRecordReq
    {
        public int nTaskID;
        public List<long> arrRoleID = new List<long>();
    }

    public class TSKGetTaskRecordResp
    {
        public int nErrorCode;
        /// <summary>
        /// Entries are grouped per role: each PlayerMissionList pairs a roleid with that role's
        /// TaskInfo list, rather than forming one flat list.
        /// </summary>
        public List<PlayerMissionList> palyerTaskList = new List<PlayerMissionList>();
    }

    public class TSKPlayerActionReq
    {
        public PlayerActionDef actionType;
        public int nActionScore;
    }

    public class TSKPlayerActionResp
    {
        public int nErrorCode;
    }

    public class TSKReceiveTaskReq
    {
        public int nTaskID;
    }

    public class TSKReceiveTaskResp
    {
        public int nErrorCode;
    }

    public class TSKResetTaskCompleteCntReq
    {
        public long nRoleID;
        public int nTaskID;
    }

    public class TSKResetTaskCompleteCntResp
    {
        public int nErrorCode;
    }

    public class TSKSweepTaskReq
    {
        public int nTaskID;
        /// <summary>
        /// nTimes is a plain int with no range check, so zero or a negative value is stored as
        /// given.
        /// </summary>
        public int nTimes;
    }

    public class TSKSweepTaskResp
    {
        public int nErrorCode;
        public int nTaskID;
        public int nTimes;
        public List<ItemBase> arrPrizeList = new List<ItemBase>();
    }

    /// <summary>
    /// Values start at 1, so a new TaskInfo's taskType is 0, which names no member. PlayerActionDef
    /// has no 0 member either.
    /// </summary>
    public enum TaskType
    {
        TYPE_MAIN = 1,
        TYPE_SINGLE = 2,
        TYPE_PASS = 3,
    }

    public enum PlayerActionDef
    {
        TSK_ACTION_AVATAR_GUIDE_1 = 1,
        TSK_ACTION_AVATAR_GUIDE_2 = 2,
    }

    public class ChapterStar
    {
        public List<int> arrBoxState = new List<int>();
    }

    public class PlayerMissionList
    {
        public List<TaskInfo> arrTask = new List<TaskInfo>();
        public long roleid;
    }

    public class TaskInfo
    {
        public int nTodayCompletedCnt;
        public int nTodayResetCnt;
        public int state;
        public int taskGate;
        public int taskID;
        public int taskStar;
        public TaskType taskType;
        public int nTaskScore;
    }
}
