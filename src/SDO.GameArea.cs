/*
 * Defines the game area's in-room messages: ready and host changes, kicks, actions, room
 * parameters, loading, round and match results, weddings, chests and arena requests. The classes
 * only hold fields. Requests name the acting role by nRoleID or playerID, and responses carry
 * nErrorCode. Lists start empty and nested result objects start null. Several messages carry two
 * or three lists side by side, and their pairing is left to the code that fills them.
 */
using System;
using System.Collections.Generic;

namespace SDO
{
    public class GASExitGameReq
    {
        public long nRoleID;
    }

    public class GASExitGameResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// Has no fields, so the message carries nothing beyond its type.
    /// </summary>
    public class GASAskMarryNoti
    {
    }

    public class GASBarrageNoti
    {
        public BarrageInfo stBarrageInfo;
    }

    public class GASCancelReadyNoti
    {
        public long nRoleID;
        public PlayerRoomState playerRoomState;
    }

    public class GASChangeHostNoti
    {
        public long nNewHostID;
    }

    public class GASChestResultNoti
    {
        public List<long> arrRoleID = new List<long>();
        /// <summary>
        /// arrRoleID, arrItemGained and arrPrice are separate lists, and nothing here checks their
        /// lengths.
        /// </summary>
        public List<ItemGained> arrItemGained = new List<ItemGained>();
        public List<int> arrPrice = new List<int>();
    }

    public class GASClearWeddingRecordReq
    {
        public long nRoleID;
        public long nWeddingID;
    }

    public class GASClearWeddingRecordResp
    {
        public int nErrorCode;
    }

    public class GASDoActionNoti
    {
        public long nRoleID;
        public ActionID actionID;
        /// <summary>
        /// Action arguments come as untyped 32-bit and 64-bit lists, and which entries an ActionID
        /// uses is not set here.
        /// </summary>
        public List<int> arr32Params = new List<int>();
        public List<long> arr64Params = new List<long>();
    }

    public class GASDoActionReq
    {
        public long nRoleID;
        public ActionID actionID;
        public List<int> arr32Params = new List<int>();
        public List<long> arr64Params = new List<long>();
    }

    public class GASDoActionResp
    {
        public int nErrorCode;
    }

    public class GASGetMyWeddingReq
    {
        public long nRoleID;
    }

    public class GASGetMyWeddingResp
    {
        public int nErrorCode;
        public List<WeddingInfo> arrWeddingInfo = new List<WeddingInfo>();
    }

    public class GASGetRoomDetailReq
    {
        /// <summary>
        /// The request carries only the room index and no role id.
        /// </summary>
        public int nRoomIndex;
    }

    public class GASGetRoomDetailResp
    {
        public int nErrorCode;
        public RoomDetailInfo stRoomDetailInfo;
    }

    public class GASGetWeddingRankReq
    {
    }

    public class GASGetWeddingRankResp
    {
        public int nErrorCode;
        public List<WeddingRankInfo> arrWeddingInfo = new List<WeddingRankInfo>();
    }

    public class GASKickPlayerNoti
    {
        public long nVictimID;
    }

    public class GASKickPlayerReq
    {
        public long nRoleID;
        public long nVictimID;
    }

    public class GASKickPlayerResp
    {
        public int nErrorCode;
    }

    public class GASMatchEndNoti
    {
        public MatchEndInfo stMatchEndInfo;
        public List<ItemBase> arrFlopItem = new List<ItemBase>();
    }

    public class GASReadyNoti
    {
        public long nRoleID;
        public PlayerRoomState playerRoomState;
    }

    public class GASRoomDetailUpdatedNoti
    {
        public RoomDetailInfo stRoomDetailInfo;
    }

    public class GASRoomInfoUpdatedNoti
    {
        public int nRoomIndex;
        public int nTimeLimit;
        /// <summary>
        /// Each value has a bool beside it, and both start at 0 or false. A zero limit that was
        /// sent and one that was not look the same unless the flag is read.
        /// </summary>
        public bool nTimeLimitSpecified;
        public int nLuxury;
        public bool nLuxurySpecified;
    }

    public class GASRoomRenewNoti
    {
        public long nRoleID;
        public int nTime;
    }

    public class GASRoundEndNoti
    {
        public RoundEndInfo stRoundEndInfo;
    }

    public class GASSetRoomBaseInfoNoti
    {
        public string szRoomName = string.Empty;
        public string szPassword = string.Empty;
    }

    public class GASSetRoomParamNoti
    {
        /// <summary>
        /// arrParamType and arrParams are separate lists, and nothing here ties them to the same
        /// length.
        /// </summary>
        public List<ParamType> arrParamType = new List<ParamType>();
        public List<int> arrParams = new List<int>();
    }

    public class GASSetRoomParamReq
    {
        public long nRoleID;
        public List<ParamType> arrParamType = new List<ParamType>();
        public List<int> arrParams = new List<int>();
    }

    public class GASSetRoomParamResp
    {
        public int nErrorCode;
    }

    public class GASStartLoadingNoti
    {
        public int nMusicID;
        public int nSceneID;
        /// <summary>
        /// Starts as GamePlayMode.Unknown (0) on a new notification.
        /// </summary>
        public GamePlayMode gameMode;
        public List<int> arrRoundGoal = new List<int>();
        public MatchStartInfo stMatchStartInfo;
    }

    public class GASTeamUpdatedNoti
    {
        public List<long> arrRoleID = new List<long>();
        public List<Team> arrTeam = new List<Team>();
    }

    public class GASUpdateGameMeansNoti
    {
        public long nDestRole;
        public GameMeans gameMeans;
    }

    public class SGSArenaNoti
    {
        /// <summary>
        /// ArenaNoti has no 0 member, so a new notification's type holds no named value.
        /// </summary>
        public ArenaNoti type;
    }

    public class SGSArenaReq
    {
        public ArenaOptType opt;
        public long playerID;
        public ArenaPlayerType playerType;
    }

    public class SGSArenaResp
    {
        public int nErrorCode;
        public ArenaPersonalInfo personalInfo;
        public List<ArenaRankerInfo> rankInfos = new List<ArenaRankerInfo>();
    }

    public class SGSBuyPKTimesReq
    {
        /// <summary>
        /// The count is a plain int, and nothing here keeps it positive.
        /// </summary>
        public int times;
    }

    public class SGSBuyPKTimesResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// What a match start carries for loading the stage.
    /// </summary>
    public class MatchStartInfo
    {
        public List<NPCAttrInfo> arrNPCAttr = new List<NPCAttrInfo>();
    }

    public class MatchEndInfo
    {
        public List<BalanceResult> arrBalanceResult = new List<BalanceResult>();
    }

    public class RoundEndInfo
    {
        public List<RoundResult> arrRoundResult = new List<RoundResult>();
        /// <summary>
        /// Player and NPC round results come in separate lists of the same RoundResult type.
        /// </summary>
        public List<RoundResult> arrNPCRoundResult = new List<RoundResult>();
    }

    /// <summary>
    /// AID_HIDSITDOWN and AID_MOUNT share 3 and 5 with ActionState. AID_STOP is 0, the value of a
    /// new request.
    /// </summary>
    public enum ActionID
    {
        AID_STOP = 0,
        AID_DESTPOINT = 1,
        AID_ENTER_OR_EXIT_AREA = 2,
        AID_HIDSITDOWN = 3,
        AID_INVITATION_TO_SIT = 4,
        AID_MOUNT = 5,
        AID_INVITATION_TO_MOUNT = 6,
    }

    public enum ArenaNoti
    {
        ArenaNoti_TimeUpShow = 1,
    }

    public enum ArenaOptType
    {
        ArenaOptType_Rank = 0,
        ArenaOptType_Check = 1,
    }

    public enum ArenaPlayerType
    {
        ArenaPlayerType_User = 0,
        ArenaPlayerType_NPC = 1,
    }

    /// <summary>
    /// Unknown is 0, the default, and the named modes run from 1 to 7.
    /// </summary>
    public enum GamePlayMode
    {
        Unknown = 0,
        Normal = 1,
        Team = 2,
        Random = 3,
        OneVersusOne = 4,
        Note = 5,
        Time = 6,
        OSU = 7,
    }

    /// <summary>
    /// The values run from 0 to 7, and Play is also the default of an unset entry.
    /// </summary>
    public enum ParamType
    {
        Play = 0,
        Song = 1,
        Diff = 2,
        Map = 3,
        GameMode = 4,
        Round = 5,
        QSecond = 6,
        VipOpen = 7,
    }

    /// <summary>
    /// T_Red is 0, so a new RoleRoomGeneralInfo.team or a default(Team) reads as red.
    /// </summary>
    public enum Team
    {
        T_Red = 0,
        T_Blue = 1,
    }

    public class ArenaPersonalInfo
    {
        public int cdtime;
    }

    public class ArenaRankerInfo
    {
        /// <summary>
        /// This is an int, not a bool, so values other than 0 and 1 can arrive.
        /// </summary>
        public int ifCouldChallenge;
        public ArenaPlayerType playerType;
        public int rank;
        public long roleID;
    }

    public class BalanceResult
    {
        public int nAccuracy;
        public int nRank;
        public long nRoleID;
    }

    public class BarrageInfo
    {
    }

    public class RoundResult
    {
        public int nComb;
        public int nRank;
        public long nRoleID;
        public int nTotalScore;
        /// <summary>
        /// Starts as OPR_MISS (0).
        /// </summary>
        public OperationResult operationResult;
    }

    public class WeddingGiftInfo
    {
        public int nPrice;
        public long nRoleID;
    }

    public class WeddingInfo
    {
        public long nBrideID;
        public int nCreateTime;
        public int nEndTime;
        public long nGroomID;
        public int nLuxury;
        public long nWeddingID;
        public int nWeddingStage;
        public List<WeddingGiftInfo> arrGiftInfo = new List<WeddingGiftInfo>();
    }

    /// <summary>
    /// Carries both names as strings beside the ids, where WeddingInfo has only the ids.
    /// </summary>
    public class WeddingRankInfo
    {
        public long nBrideID;
        public long nGroomID;
        public int nLuxury;
        public int nRank;
        public int nState;
        public long nWeddingID;
        public string szBrideName = string.Empty;
        public string szGroomName = string.Empty;
    }

    /// <summary>
    /// The values are ordered 0 to 3 from OPR_MISS to OPR_PERFECT, so numeric comparison follows
    /// that order.
    /// </summary>
    public enum OperationResult
    {
        OPR_MISS = 0,
        OPR_BAD = 1,
        OPR_OK = 2,
        OPR_PERFECT = 3,
    }
}
