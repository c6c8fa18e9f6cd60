/*
 * Defines the control server's two message ids and the request, response and notification classes
 * for channels, rooms, invitations, fixup matching, tracking, anchors and role state. The classes
 * only carry fields. Requests name the acting role by nRoleID, responses carry nErrorCode with any
 * result, and notifications push room, channel or role changes. Room and channel contents come as
 * the shared RoomDetailInfo, RoomGeneralInfo and ChannelDetailInfo objects, which start as null,
 * while list fields start empty.
 */
using System;
using System.Collections.Generic;

namespace SDO
{
    /// <summary>
    /// There are only two ids, 5001 and 5002; the other classes here have no id in this enum.
    /// </summary>
    public enum MSGID_CONTROLSERVER
    {
        NOTI_SWITCHVOICE = 5001,
        NOTI_ANCHOR_WORK = 5002,
    }

    public class COSAnchorWorkNoti
    {
        public bool bOnWork;
    }

    public class COSCreateRoomNoti
    {
        public RoomGeneralInfo stRoomGeneralInfo;
    }

    public class COSCreateRoomReq
    {
        public long nRoleID;
        public RoomType roomtype;
        public string szRoomName = string.Empty;
        public int nBackgroundID;
        /// <summary>
        /// A list of int item ids, the same type as RoomGeneralInfo.arrWeddingItem; it starts
        /// empty.
        /// </summary>
        public List<int> arrWedItemID = new List<int>();
    }

    public class COSCreateRoomResp
    {
        public int nErrorCode;
        public RoomDetailInfo stRoomDetailInfo;
    }

    public class COSDeleteRoomNoti
    {
        /// <summary>
        /// Rooms are identified by nRoomIndex, the same index that COSJoinRoomReq and
        /// GASGetRoomDetailReq use.
        /// </summary>
        public int nRoomIndex;
    }

    public class COSEnterChannelReq
    {
        /// <summary>
        /// Defaults to REALMTYPE_INVALID (0) on a new request, so a caller that never sets it sends
        /// the invalid realm.
        /// </summary>
        public RealmType realm;
        public long nRoleID;
        public int nChannelID;
    }

    public class COSEnterChannelResp
    {
        public int nErrorCode;
        public ChannelDetailInfo stChannelDetailInfo;
        public RoleChannelInfo stRoleChannelInfo;
    }

    public class COSExitRoomNoti
    {
        public long nRoleID;
        public long nOtherID;
        /// <summary>
        /// Defaults to enmExitRoomReason_ExitBySelf, the 0 member, on a new notification.
        /// </summary>
        public ExitRoomReason reason;
        public ChannelDetailInfo stChannelDetailInfo;
        public RoleChannelInfo stRoleChannelInfo;
    }

    public class COSExitRoomReq
    {
        public long nRoleID;
    }

    public class COSExitRoomResp
    {
        public int nErrorCode;
    }

    public class COSFixupAnswerReq
    {
        public long nRoleID;
        /// <summary>
        /// Answer's 0 is reject, so an answer left unset reads as a refusal.
        /// </summary>
        public Answer fixupAnswer;
    }

    public class COSFixupAnswerResp
    {
        public int nErrorCode;
    }

    public class COSFixupApplyReq
    {
        public long nRoleID;
        public FixupApply stFixupApply;
    }

    public class COSFixupApplyResp
    {
        public int nErrorCode;
    }

    public class COSFixupMatchReq
    {
        public int nID;
        public long nRoleID;
    }

    public class COSFixupMatchResp
    {
        public int nErrorCode;
    }

    public class COSFixupResultNoti
    {
        /// <summary>
        /// FIXUP_RESULT_SUCC is the only named value and it is 0, so a new notification reads as
        /// success until the field is set.
        /// </summary>
        public FixupResult fixupResult;
        public int nMusicID;
        public int nSceneID;
        public List<int> arrRoundGoal = new List<int>();
        public MatchStartInfo stMatchStartInfo;
        public RoomDetailInfo stRoomDetailInfo;
    }

    public class COSFixupRoomNoti
    {
        public FixupResult fixupResult;
        public RoomDetailInfo stRoomDetailInfo;
    }

    public class COSFixupSuccNoti
    {
    }

    public class COSGetAnchorReq
    {
        public long nRoleID;
    }

    public class COSGetAnchorResp
    {
        public int nErrorCode;
        /// <summary>
        /// Holds role ids, alongside a single bOnWork flag for the whole response rather than one
        /// per id.
        /// </summary>
        public List<long> arrAnchorID = new List<long>();
        public bool bOnWork;
    }

    public class COSGetChannelIdlePlayersReq
    {
        public long nRoleID;
    }

    public class COSGetChannelIdlePlayersResp
    {
        public int nErrorCode;
        public List<RoleChannelIdleInfo> arrRoleChannelIdleInfo = new List<RoleChannelIdleInfo>();
    }

    public class COSGetRealmInfoReq
    {
        public long nRoleID;
        public List<RealmType> arrRealmType = new List<RealmType>();
    }

    public class COSGetRealmInfoResp
    {
        public int nErrorCode;
        public List<RealmInfo> arrRealmInfo = new List<RealmInfo>();
    }

    public class COSGetRoleStateReq
    {
        public List<long> arrRoleID = new List<long>();
    }

    /// <summary>
    /// Holds five separate lists. Nothing in the type makes them the same length, so a reader that
    /// indexes them together has to check each count.
    /// </summary>
    public class COSGetRoleStateResp
    {
        public int nErrorCode;
        public List<long> arrRoleID = new List<long>();
        /// <summary>
        /// Holds OnlineState values, and any number other than 0 or 1 has no named member.
        /// </summary>
        public List<OnlineState> arrState = new List<OnlineState>();
        public List<float> arrLongitude = new List<float>();
        public List<float> arrLatitude = new List<float>();
        public List<int> arrOfflineTime = new List<int>();
    }

    public class COSInvitePlayerNoti
    {
        public RolePublicInfo stRolePublicInfo;
        public RoomGeneralInfo stRoomGeneralInfo;
        /// <summary>
        /// Starts as GAMEMEANS_COMPETITION (0).
        /// </summary>
        public GameMeans gamemeans;
    }

    public class COSInvitePlayerReq
    {
        public long nRoleID;
        public List<long> arrPlayerList = new List<long>();
    }

    public class COSInvitePlayerResp
    {
        public int nErrorCode;
    }

    public class COSJoinRoomNoti
    {
        public RolePublicInfo stRolePublicInfo;
        public AvatarInfo stAvatarInfo;
        public RoleItemBuffer stRoleItemBuffer;
        public RoleRoomDetailInfo stRoleRoomDetailInfo;
        public RoleGuildInfo stRoleGuildInfo;
        public RoleLoverInfo stRoleLoverInfo;
    }

    public class COSJoinRoomReq
    {
        public long nRoleID;
        public int nRoomIndex;
        public RoomType roomType;
        /// <summary>
        /// Starts as JOINMEANS_LIST, which is also named ByMyself; szPassword starts empty.
        /// </summary>
        public JoinMeans joinMeans;
        public GameMeans gameMeans;
        public string szPassword = string.Empty;
    }

    public class COSJoinRoomResp
    {
        public int nErrorCode;
        public RoomDetailInfo stRoomDetailInfo;
    }

    public class COSRoleInfoUpdatedNoti
    {
        public long nRoleID;
        public RoleGuildInfo stRoleGuildInfo;
        public RoleLoverInfo stRoleLoverInfo;
    }

    public class COSRoomGeneralUpdateNoti
    {
        public List<RoomGeneralInfo> arrRoomGeneralInfo = new List<RoomGeneralInfo>();
    }

    public class COSSwitchVoiceNoti
    {
        public VoiceRoomType voice;
    }

    public class COSTrackReq
    {
        public long nRoleID;
        public long nTargetID;
    }

    public class COSTrackResp
    {
        public int nErrorCode;
        public RoomGeneralInfo stRoomGeneralInfo;
    }

    /// <summary>
    /// The values run from 0 to 8 with no gaps.
    /// </summary>
    public enum ExitRoomReason
    {
        enmExitRoomReason_ExitBySelf = 0,
        enmExitRoomReason_BeKicked = 1,
        enmExitRoomReason_HostDestroy = 2,
        enmExitRoomReason_RoomDelete = 3,
        enmExitRoomReason_ChannelDestroy = 4,
        enmExitRoomReason_Inactive = 5,
        enmExitRoomReason_LoadingTimeOut = 6,
        enmExitRoomReason_ServerRestart = 7,
        enmExitRoomReason_ServereToSingleToLoginAccess = 8,
    }

    public enum FixupResult
    {
        FIXUP_RESULT_SUCC = 0,
    }

    /// <summary>
    /// JOINMEANS_LIST and ByMyself share 0, and the rest run from 1 to 3.
    /// </summary>
    public enum JoinMeans
    {
        JOINMEANS_LIST = 0,
        ByMyself = JOINMEANS_LIST,
        JOINMEANS_INVITE = 1,
        BySearch = 2,
        JM_Link = 3,
    }

    /// <summary>
    /// A realm of channels; a channel id carries its realm in the hundreds.
    /// </summary>
    public enum RealmType
    {
        /// <summary>
        /// A new RealmType field reads as invalid. NormalRoomType and SongRoomType alias 1 and 3,
        /// and Wedding here is 4, not the 2 of RoomType.Wedding.
        /// </summary>
        REALMTYPE_INVALID = 0,
        REALMTYPE_NORMAL = 1,
        NormalRoomType = REALMTYPE_NORMAL,
        REALMTYPE_LUXURY = 2,
        REALMTYPE_CELEBRITY = 3,
        SongRoomType = REALMTYPE_CELEBRITY,
        Wedding = 4,
    }

    /// <summary>
    /// A new COSSwitchVoiceNoti reads as BackMusic (0).
    /// </summary>
    public enum VoiceRoomType
    {
        BackMusic = 0,
        Room = 1,
        Guild = 2,
        Anchor = 3,
    }

    public class ChannelDetailInfo
    {
        public List<RoomListInfo> arrRoomList = new List<RoomListInfo>();
        public ChannelStatus stChannelStatus;
    }

    /// <summary>
    /// minStar and maxStar are separate ints, and nothing here keeps minStar at or below maxStar.
    /// nMinPlayerCnt is the only unsigned field.
    /// </summary>
    public class FixupApply
    {
        public int maxStar;
        public int minStar;
        public int nGameModeFixup;
        public int nGamePlayFixup;
        public uint nMinPlayerCnt;
        public int nMusicID;
    }

    public class RealmInfo
    {
        public List<ChannelStatus> arrChannelStatus = new List<ChannelStatus>();
    }

    public class RoleChannelIdleInfo
    {
        public int gender;
        public int nLevel;
        public long nRoleID;
    }

    public class RoleChannelInfo
    {
        public int nChannelID;
    }

    /// <summary>
    /// The row type of ChannelDetailInfo.arrRoomList. Unlike RoomGeneralInfo, it carries bLocked
    /// rather than szPassword, and nHostLoverID where that class has nLoverID.
    /// </summary>
    public class RoomListInfo
    {
        public bool bLocked;
        public GamePlayMode gameMode;
        public PlayType gamePlay;
        public int nCreateRoomPrice;
        public int nCreateRoomTime;
        public int nCurObserverCount;
        public int nCurPlayerCount;
        public int nFemaleCount;
        public long nHostID;
        public long nHostLoverID;
        public int nLuxury;
        public int nRoomID;
        public int nRoomIndex;
        public int nRoomTopTime;
        public int nValidPlaceCount;
        public int roomOption;
        public RoomState roomState;
        public RoomType roomType;
        public string szRoomName = string.Empty;
    }

    /// <summary>
    /// Used on its own in ChannelDetailInfo and as a list in RealmInfo.
    /// </summary>
    public class ChannelStatus
    {
        public int nChannelID;
        public RealmType realmType;
        public int nCurRoomCount;
        public int nMaxPlayerCount;
    }
}
