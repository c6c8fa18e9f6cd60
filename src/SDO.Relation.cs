/*
 * Declares the relation service's message ids, its request, response and notification classes, and
 * the enums and record classes those messages carry. Every class is a plain holder of public
 * fields with no behavior. Response classes lead with an int nErrorCode, and request classes carry
 * the role, guild or pot ids an operation names. List and string fields are created at
 * construction, so a new instance never holds null there unless code assigns it. Fields of class
 * type, such as GuildInfo or LoverInfo, start as null.
 */
using System;
using System.Collections.Generic;

namespace SDO
{
    /// <summary>
    /// Ids 2001 to 2023 run without gaps, and 2101 stands apart. Casting an int outside these
    /// values to this enum still succeeds and yields an unnamed value, so check a received id with
    /// Enum.IsDefined or a switch default.
    /// </summary>
    public enum MSGID_RELATIONSERVER
    {
        MSGID_RLS_BEKICKEDOUT_NOTI = 2001,
        MSGID_RLS_GETGUILDMEMBERINFOLIST_RESP = 2002,
        MSGID_RLS_GUILDMEMBERUPDATED_NOTI = 2003,
        MSGID_RLS_GUILDINFOUPDATED_NOTI = 2004,
        MSGID_RLS_SETDECLARATION_RESP = 2005,
        MSGID_RLS_EXITGUILD_RESP = 2006,
        MSGID_RLS_DONATE_RESP = 2007,
        MSGID_RLS_GETGUILDEVENT_RESP = 2008,
        MSGID_RLS_GETAPPLYLIST_RESP = 2009,
        MSGID_RLS_HANDLEJOIN_RESP = 2010,
        MSGID_RLS_GUILDAPPLY_NOTI = 2011,
        MSGID_RLS_GETPOSTLIST_RESP = 2012,
        MSGID_RLS_SETPOSTPOWER_RESP = 2013,
        MSGID_RLS_SETPOSTNAME_NOTI = 2014,
        MSGID_RLS_SETGUILDJOINTYPE_RESP = 2015,
        MSGID_RLS_SETGUILDMEDAL_RESP = 2016,
        MSGID_RLS_GETGUILDMEDALLIST_RESP = 2017,
        MSGID_RLS_SETGUILDNAME_NOTI = 2018,
        MSGID_RLS_GUILDITEMUPDATE_NOTI = 2019,
        MSGID_RLS_JOINGUILD_NOTI = 2020,
        MSGID_RLS_DISBANDGUILD_NOTI = 2021,
        /// <summary>
        /// These two members drop the MSGID_RLS_ prefix, yet their values continue the same
        /// sequence (2022, 2023).
        /// </summary>
        RLSGARDENINFONOTI_ID = 2022,
        GETWEDDINGACTINFO_RESP = 2023,
        MSGID_RLS_GETRELATIONLIST_RESP = 2101,
    }

    public class RLSBeKickedOutNoti
    {
        public string kickerName = string.Empty;
    }

    public class RLSAddFriendReq
    {
        /// <summary>
        /// AddDestType has one member, valued 0, so a new request already holds ADDDEST_TYPE_GAMER.
        /// </summary>
        public AddDestType addDestType;
        public long addeeID;
    }

    public class RLSAddFriendResp
    {
        /// <summary>
        /// No enum in this file lists what the nErrorCode values mean.
        /// </summary>
        public int nErrorCode;
    }

    /// <summary>
    /// Has no fields, so every instance is alike and the message type alone carries the
    /// information.
    /// </summary>
    public class RLSDisbandGuildNoti
    {
    }

    public class RLSDisbandGuildReq
    {
        public int nOperate;
    }

    public class RLSDisbandGuildResp
    {
        public int nErrorCode;
        /// <summary>
        /// Time fields here use several widths: int here, uint in GuildEvent.time and
        /// LoverInfo.marryTime, long in LoverInfo.confressTime. Copying a long into an int field
        /// can overflow, so convert explicitly.
        /// </summary>
        public int nDisbandTime;
    }

    public class RLSDonateReq
    {
        /// <summary>
        /// A new request defaults to EDonateType_Normal, the 0 member of GuildDoanteType.
        /// </summary>
        public GuildDoanteType Type;
        public List<ItemBase> donateItemList = new List<ItemBase>();
    }

    public class RLSDonateResp
    {
        public int nErrorCode;
        public int nWealth;
    }

    public class RLSExitGuildReq
    {
        public long roleID;
        /// <summary>
        /// ExitType's 0 member is ET_QUIT, so an exitType left unset reads as a quit.
        /// </summary>
        public ExitType exitType;
    }

    public class RLSExitGuildResp
    {
        public int nErrorCode;
        public ExitType exitType;
    }

    public class RLSGardenAddPotReq
    {
        /// <summary>
        /// Pot ids are uint throughout the garden messages, matching PotInfo.id.
        /// </summary>
        public uint nPotID;
    }

    public class RLSGardenAddPotResp
    {
        public int nErrorCode;
    }

    public class RLSGardenGrubUpReq
    {
        public uint nPotID;
    }

    public class RLSGardenGrubUpResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// Carries the same PotInfo list as RLSGardenInfoResp, but without an error code.
    /// </summary>
    public class RLSGardenInfoNoti
    {
        public List<PotInfo> arrPotInfo = new List<PotInfo>();
    }

    public class RLSGardenInfoReq
    {
        public long nRoleID;
    }

    public class RLSGardenInfoResp
    {
        public int nErrorCode;
        public List<PotInfo> arrPotInfo = new List<PotInfo>();
    }

    public class RLSGardenInterEventReq
    {
    }

    public class RLSGardenInterEventResp
    {
        public int nErrorCode;
        /// <summary>
        /// Both garden event responses return GardenEventInfo lists and differ only by class.
        /// </summary>
        public List<GardenEventInfo> arrEventInfo = new List<GardenEventInfo>();
    }

    public class RLSGardenReapEventReq
    {
    }

    public class RLSGardenReapEventResp
    {
        public int nErrorCode;
        public List<GardenEventInfo> arrEventInfo = new List<GardenEventInfo>();
    }

    public class RLSGardenReapReq
    {
        /// <summary>
        /// The reap, speed-up and water requests name a role as well as a pot, while the sow,
        /// add-pot and grub-up requests name only the pot.
        /// </summary>
        public long nRoleID;
        public uint nPotID;
    }

    public class RLSGardenReapResp
    {
        public int nErrorCode;
    }

    public class RLSGardenSowReq
    {
        public uint nPotID;
        public uint nSeedID;
    }

    public class RLSGardenSowResp
    {
        public int nErrorCode;
    }

    public class RLSGardenSpeedUpReq
    {
        public long nRoleID;
        public uint nPotID;
        public uint nCardID;
    }

    public class RLSGardenSpeedUpResp
    {
        public int nErrorCode;
    }

    public class RLSGardenWaterReq
    {
        public long nRoleID;
        public uint nPotID;
    }

    public class RLSGardenWaterResp
    {
        public int nErrorCode;
    }

    public class RLSGetApplyListReq
    {
        /// <summary>
        /// Guild ids are uint in these requests but int in RLSGetGuildMedalListReq.nGuildID and
        /// RLSGetGuildInfoListByIDReq.arrGuildID. A uint above int.MaxValue turns negative when
        /// cast unchecked to int; for example, 3000000000 becomes -1294967296.
        /// </summary>
        public uint guildID;
    }

    public class RLSGetApplyListResp
    {
        public int nErrorCode;
        public List<RoleGeneralInfo> roleGenInfo = new List<RoleGeneralInfo>();
        /// <summary>
        /// roleGenInfo and applyTime are separate lists, and nothing in the class keeps their
        /// lengths equal. Code that reads them side by side should check both counts.
        /// </summary>
        public List<uint> applyTime = new List<uint>();
    }

    public class RLSGetGuildEventReq
    {
        /// <summary>
        /// fromID and toID are stored as given, and the class does not check that fromID is not
        /// above toID.
        /// </summary>
        public uint fromID;
        public uint toID;
    }

    public class RLSGetGuildEventResp
    {
        public int nErrorCode;
        public List<GuildEvent> guildEvent = new List<GuildEvent>();
    }

    public class RLSGetGuildInfoListByIDReq
    {
        public List<int> arrGuildID = new List<int>();
    }

    public class RLSGetGuildInfoListByIDResp
    {
        public int nErrorCode;
        public List<GuildInfo> arrGuildInfo = new List<GuildInfo>();
    }

    public class RLSGetGuildMedalListReq
    {
        public int nGuildID;
    }

    public class RLSGetGuildMedalListResp
    {
        public int nErrorCode;
        public List<GuildMedal> arrGuildMedal = new List<GuildMedal>();
    }

    public class RLSGetGuildMemberInfoListReq
    {
        public uint guildID;
    }

    public class RLSGetGuildMemberInfoListResp
    {
        public int nErrorCode;
        public List<GuildMemberInfo> memberInfoList = new List<GuildMemberInfo>();
    }

    public class RLSGetGuildRankInfoReq
    {
        public RankType rankType;
        public List<long> arrRoleID = new List<long>();
    }

    public class RLSGetGuildRankInfoResp
    {
        public int nErrorCode;
        public List<GuildInfo> arrGuildInfo = new List<GuildInfo>();
        /// <summary>
        /// arrGuildInfo and arrValue are filled independently, with no shared length check.
        /// RLSGetLoverRankInfoResp has the same shape.
        /// </summary>
        public List<uint> arrValue = new List<uint>();
    }

    /// <summary>
    /// Asks the overview (public record and online state) of each role in arrRoleID.
    /// </summary>
    public class RLSGetRoleGeneralInfoReq
    {
        public List<long> arrRoleID = new List<long>();
    }

    public class RLSGetRoleGeneralInfoResp
    {
        public int nErrorCode;
        public List<RoleGeneralInfo> arrRoleGeneralInfo = new List<RoleGeneralInfo>();
    }

    /// <summary>
    /// Looks for roles by a name or an id typed as szKey.
    /// </summary>
    public class RLSSearchRoleReq
    {
        public string szKey = string.Empty;
    }

    public class RLSSearchRoleResp
    {
        public int nErrorCode;
        public List<RolePublicInfo> arrRolePublicInfo = new List<RolePublicInfo>();
    }

    public class RLSGetLoverInfoReq
    {
        public long roleID;
    }

    public class RLSGetLoverInfoResp
    {
        public int nErrorCode;
        /// <summary>
        /// loverInfo stays null until assigned, so a reader of a response carrying an error should
        /// not assume it is set.
        /// </summary>
        public LoverInfo loverInfo;
    }

    public class RLSGetRelationListReq
    {
        public long roleID;
    }

    public class RLSGetRelationListResp
    {
        public int nErrorCode;
        public List<FriendInfo> arrFriendInfo = new List<FriendInfo>();
        /// <summary>
        /// Both lists use the FriendInfo record, so one type describes the entries of each.
        /// </summary>
        public List<FriendInfo> arrBlackListInfo = new List<FriendInfo>();
    }

    public class RLSGetLoverRankInfoReq
    {
        public RankType rankType;
        public List<long> arrRoleID = new List<long>();
    }

    public class RLSGetLoverRankInfoResp
    {
        public int nErrorCode;
        public List<LoverInfo> arrLoverInfo = new List<LoverInfo>();
        public List<uint> arrValue = new List<uint>();
    }

    public class RLSGetPostListReq
    {
        public long roleID;
        public uint guildID;
    }

    public class RLSGetPostListResp
    {
        public int nErrorCode;
        public List<PostInfo> postInfoList = new List<PostInfo>();
    }

    public class RLSGetPostMemberListReq
    {
    }

    public class RLSGetPostMemberListResp
    {
        /// <summary>
        /// Carries only an error code and no member list.
        /// </summary>
        public int nErrorCode;
    }

    public class RLSGetRoleGuildInfoReq
    {
        public long roleid;
    }

    public class RLSGetRoleGuildInfoResp
    {
        public int nErrorCode;
        public GuildInfo guildInfo;
        /// <summary>
        /// Both class-typed fields start as null, and this class does not require them to be set
        /// together.
        /// </summary>
        public GuildMemberInfo memberInfo;
    }

    public class RLSGetSystemRecommendPlayerReq
    {
        public long roleID;
        public Gender gender;
        public int nLoverLabel;
        /// <summary>
        /// needCount is a plain int with no range check, so zero or a negative value is stored as
        /// given. gender uses the Gender enum, while RecommendInfo.gender in the reply is an int,
        /// so comparing them needs a cast.
        /// </summary>
        public int needCount;
    }

    public class RLSGetSystemRecommendPlayerResp
    {
        public int nErrorCode;
        public List<RecommendInfo> recommendFriendList = new List<RecommendInfo>();
    }

    public class RLSGetWeddingActChestRecordReq
    {
    }

    public class RLSGetWeddingActChestRecordResp
    {
        public int nErrorCode;
        public List<WeddingActChestRecord> arrRcd = new List<WeddingActChestRecord>();
    }

    public class RLSGetWeddingActExchangeInfoReq
    {
    }

    public class RLSGetWeddingActExchangeInfoResp
    {
        public int nErrorCode;
        public List<ItemBase> arrItem = new List<ItemBase>();
        /// <summary>
        /// hasExchangedID is a list of ints kept apart from arrItem; the class does not tie it to
        /// arrItem positions.
        /// </summary>
        public List<int> hasExchangedID = new List<int>();
    }

    public class RLSGetWeddingActInfoReq
    {
    }

    public class RLSGetWeddingActInfoResp
    {
        public int nErrorCode;
        public int totalFreeTimes;
        public int vipExtraTimes;
        public int hasRefreshTimes;
        public int nextCDTime;
        public List<WeddingActChest> arrChest = new List<WeddingActChest>();
        public List<int> recvedRefreshPrizeID = new List<int>();
        public int totalWishTimes;
        public List<int> recvedWishPrizeID = new List<int>();
        public int hasBuySpecials;
        public int SpecialBuyWishTimes;
        public int startTime;
        public int endTime;
        /// <summary>
        /// ifTodayHasWished is an int rather than a bool, so code tests it against a value instead
        /// of using it directly as a condition.
        /// </summary>
        public int ifTodayHasWished;
    }

    public class RLSGuildApplyNoti
    {
        /// <summary>
        /// AnswerResultType's 0 member is GAR_REFUSE, so an answer left at its default reads as a
        /// refusal.
        /// </summary>
        public AnswerResultType answer;
        public GuildInfo guildInfo;
    }

    public class RLSGuildInfoUpdatedNoti
    {
        public long nRoleID;
        public GuildInfo newInfo;
    }

    public class RLSGuildItemUpdateNoti
    {
        public List<ItemBase> arrItem = new List<ItemBase>();
    }

    public class RLSGuildMemberUpdatedNoti
    {
        public GuildMemberInfo oldInfo;
        /// <summary>
        /// oldInfo and newInfo are separate references that both start as null.
        /// </summary>
        public GuildMemberInfo newInfo;
    }

    public class RLSHandleJoinReq
    {
        public long roleID;
        public uint guildID;
        public Answer answerType;
        public List<long> dealList = new List<long>();
    }

    public class RLSHandleJoinResp
    {
        public int nErrorCode;
        public Answer answerType;
        public List<long> dealList = new List<long>();
        /// <summary>
        /// errorCodeList is a separate list beside dealList; the class does not keep their lengths
        /// equal, so a per-entry reading should check both counts.
        /// </summary>
        public List<int> errorCodeList = new List<int>();
    }

    public class RLSJoinGuildNoti
    {
        public RolePublicInfo stInviterInfo;
        public GuildInfo stGuildInfo;
    }

    public class RLSJoinGuildReq
    {
        public long roleID;
        public uint guildID;
        /// <summary>
        /// JoinType's 0 member is JT_ASK, the default for a new request.
        /// </summary>
        public JoinType joinType;
    }

    public class RLSJoinGuildResp
    {
        public int nErrorCode;
    }

    public class RLSSendGroupMsgReq
    {
        public string szMsg = string.Empty;
    }

    public class RLSSetDeclarationReq
    {
        public string declaration = string.Empty;
    }

    public class RLSSetDeclarationResp
    {
        public int nErrorCode;
    }

    public class RLSSetGuildJoinTypeReq
    {
        public int nJoinType;
    }

    public class RLSSetGuildJoinTypeResp
    {
        public int nErrorCode;
        public int nNewJoinType;
    }

    public class RLSSetGuildMedalReq
    {
        public int nMedalID;
    }

    public class RLSSetGuildMedalResp
    {
        public int nErrorCode;
        public int nNewMedalID;
    }

    public class RLSSetGuildNameNoti
    {
        public string szNewGuildName = string.Empty;
        public string szLastGuildName = string.Empty;
    }

    public class RLSSetGuildNameReq
    {
        public string szGuildName = string.Empty;
    }

    public class RLSSetPostMemberReq
    {
        public long roleID;
        public uint guildID;
        public uint postIndex;
        public List<long> roleList = new List<long>();
    }

    public class RLSSetPostMemberResp
    {
        public int nErrorCode;
    }

    public class RLSSetPostNameNoti
    {
        public GuildPostType nPostIndex;
        public string szNewPostName = string.Empty;
    }

    public class RLSSetPostNameReq
    {
        /// <summary>
        /// postIndex is a uint here, while GuildPostType (0 to 2) types the post index in
        /// RLSSetPostNameNoti, PostInfo and GuildMemberInfo. Converting needs a cast, and a value
        /// above 2 casts to an unnamed GuildPostType.
        /// </summary>
        public uint postIndex;
        public string postName = string.Empty;
    }

    public class RLSSetPostNameResp
    {
        public int nErrorCode;
    }

    public class RLSSetPostPowerReq
    {
        public uint postIndex;
        /// <summary>
        /// postPower is an int here but a uint in PostInfo. A negative value wraps when cast
        /// unchecked; for example, -1 becomes 4294967295.
        /// </summary>
        public int postPower;
    }

    public class RLSSetPostPowerResp
    {
        public int nErrorCode;
    }

    public class RLSSpeedUpGuildBuildReq
    {
        public GuildBuildType nBuildType;
        public int nUseMoney;
    }

    public class RLSSpeedUpGuildBuildResp
    {
        public int nErrorCode;
    }

    public class RLSTransferMasterReq
    {
        public long nAimRoleID;
    }

    public class RLSTransferMasterResp
    {
        public int nErrorCode;
    }

    public class RLSUpdateGuildBuildReq
    {
        public GuildBuildType nBuildType;
    }

    public class RLSUpdateGuildBuildResp
    {
        public int nErrorCode;
    }

    public class RLSWeddingActOperateReq
    {
        public WeddingActOpt opt;
        public int nOptID;
    }

    public class RLSWeddingActOperateResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// One garden event of a role's log: an interaction by another role, or a harvest.
    /// </summary>
    public class GardenEventInfo
    {
        public uint serialNum;
        public int eventTime;
        public long nRoleID;
        public GardenEventType type;
        public uint seedId;
        public uint fruitId;
        public uint fruitNum;
        public bool isTreasure;
    }

    public enum AddDestType
    {
        ADDDEST_TYPE_GAMER = 0,
    }

    public enum AnswerResultType
    {
        GAR_REFUSE = 0,
        GAR_ACCESS = 1,
    }

    public enum ExitType
    {
        ET_QUIT = 0,
        ET_GUILDLORDKICKOUT = 1,
    }

    /// <summary>
    /// Each _BY_ME value is its counterpart plus 3 (GEVE_WATERING 1, GEVE_WATERING_BY_ME 4).
    /// GEVE_NONE, 0, is what a new GardenEventInfo holds.
    /// </summary>
    public enum GardenEventType
    {
        GEVE_NONE = 0,
        GEVE_WATERING = 1,
        GEVE_SPEEDUP = 2,
        GEVE_REAP = 3,
        GEVE_WATERING_BY_ME = 4,
        GEVE_SPEEDUP_BY_ME = 5,
        GEVE_REAP_BY_ME = 6,
    }

    public enum GuildDoanteType
    {
        EDonateType_Normal = 0,
        EDonateType_Task = 1,
    }

    /// <summary>
    /// Values start at 1, so default(GuildEventType), and the eventType of a new GuildEvent, is 0,
    /// which matches no member.
    /// </summary>
    public enum GuildEventType
    {
        EGeT_JoinGuild = 1,
        EGeT_LeaveGuild = 2,
        EGeT_KickOff = 3,
        EGeT_AppointMent = 4,
        EGeT_PromotionPost = 5,
        EGeT_ResignOffice = 6,
        EGeT_NewMasterPost = 7,
        EGeT_RollbackMaster = 8,
        EGeT_GuildLevelLift = 9,
        EGeT_ResoreGuild = 10,
    }

    /// <summary>
    /// EGPT_GuildLord is 0, so a new GuildMemberInfo or PostInfo reports the lord post until
    /// postIndex is assigned.
    /// </summary>
    public enum GuildPostType
    {
        EGPT_GuildLord = 0,
        EGPT_GuildVice = 1,
        EGPT_Member = 2,
    }

    public enum JoinType
    {
        JT_ASK = 0,
        JT_ANSWER = 1,
    }

    /// <summary>
    /// Several names are aliases: WAO_BUYPRODUCT is 1 like WEDDINGACT_OPT_GETCHEST, WAO_GETPRIZE is
    /// 2, WEDDING_ACT_OPT_EXCHANGE is 4 and WAO_WISH_PRIZE is 6. A switch cannot list both names of
    /// one value as separate cases, and ToString on 1 may print either name. No member is 0, so
    /// default(WeddingActOpt) names nothing.
    /// </summary>
    public enum WeddingActOpt
    {
        WEDDINGACT_OPT_GETCHEST = 1,
        WAO_BUYPRODUCT = WEDDINGACT_OPT_GETCHEST,
        WEDDINGACT_OPT_REFRESH = 2,
        WAO_GETPRIZE = WEDDINGACT_OPT_REFRESH,
        WEDDINGACT_OPT_GETSPECIALAWARD = 3,
        WEDDINGACT_OPT_GETEXCHANGEITEM = 4,
        WEDDING_ACT_OPT_EXCHANGE = WEDDINGACT_OPT_GETEXCHANGEITEM,
        WAO_WISH = 5,
        WEDDINGACT_OPT_GETWISHAWARD = 6,
        WAO_WISH_PRIZE = WEDDINGACT_OPT_GETWISHAWARD,
        WAO_PRAY = 7,
    }

    public class GuildEvent
    {
        public uint eventID;
        public string events = string.Empty;
        public GuildEventType eventType;
        public uint time;
    }

    public class GuildMedal
    {
        public int nMedalID;
    }

    public class GuildMemberInfo
    {
        public int currWealth;
        public RoleGeneralInfo genInfo;
        public int joinTime;
        public GuildPostType postIndex;
        public long roleID;
        public string szGuildName = string.Empty;
        /// <summary>
        /// todayWealth is a uint while the other wealth counters are int, so mixing them needs a
        /// cast, and a value above int.MaxValue would overflow.
        /// </summary>
        public uint todayWealth;
        public int totalWealth;
        public int weekWealth;
    }

    public class LoverInfo
    {
        public long confressTime;
        public long totalLoverValue;
        public FriendInfo loverFrindship;
        public long loverID;
        public int loverLevel;
        public int nKeepsakeLevel;
        public int nKeepsakeSEID;
        public long roleID;
        public uint marryTime;
        /// <summary>
        /// marryTimeSpecified is a flag kept beside marryTime, and nothing in this class sets it
        /// from marryTime.
        /// </summary>
        public bool marryTimeSpecified;
    }

    public class PostInfo
    {
        public int postContain;
        public GuildPostType postIndex;
        public string postName = string.Empty;
        public uint postPower;
    }

    public class PotInfo
    {
        /// <summary>
        /// fruitId is an int here but a uint in GardenEventInfo, so copying between them needs a
        /// cast, and a negative value wraps.
        /// </summary>
        public int fruitId;
        public uint id;
        public bool isTreasure;
        public uint ripeTimestamp;
        public uint seedId;
        public uint shortageNum;
        public uint waterCountdownTime;
    }

    public class RecommendInfo
    {
        public int gender;
        public int level;
        public long roleID;
        public string roleName = string.Empty;
    }

    public class WeddingActChest
    {
        public int chestID;
        public int hasBought;
    }

    public class WeddingActChestRecord
    {
        public List<ItemBase> item = new List<ItemBase>();
        public int nDiscount;
        public string szRoleName = string.Empty;
    }

    public class FriendInfo
    {
        public int level;
        public int intimacyLevel;
        /// <summary>
        /// accountID is a string and friendID a long; neither is derived from the other here.
        /// </summary>
        public string accountID = string.Empty;
        public long friendID;
        public string friendName = string.Empty;
        public int gender;
        public uint recentInteractionTime;
    }
}
