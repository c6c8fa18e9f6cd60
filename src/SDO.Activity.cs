/*
 * Message classes and enums for the activity server. They are plain request/response pairs for
 * achievements, activities and their prizes, CD keys, raffles, the KiKi map, special activities,
 * voting and wishing, plus the records those messages carry. Every response has an nErrorCode.
 * List fields are created empty and string fields start as string.Empty, so a new message never
 * holds a null list or text. Many enums give one value several names, and those aliases compare
 * equal to the member they name.
 */
using System;
using System.Collections.Generic;

namespace SDO
{
    /// <summary>
    /// Message ids run from 4001 to 4003.
    /// </summary>
    public enum MSGID_ACTIVITYSERVER
    {
        MSGID_ACTIVITYSERVER_ACS_ACHIEVEMENT_INFO_NOTI = 4001,
        /// <summary>
        /// Shares its name with the response class below, but as an enum member it is only reached
        /// as MSGID_ACTIVITYSERVER.ACSGetSpecialActInfoResp, so the two never clash.
        /// </summary>
        ACSGetSpecialActInfoResp = 4002,
        ACSGetActivityReaLoadInfoNoti = 4003,
    }

    public class ACSAchievementInfoNoti
    {
        /// <summary>
        /// Carries the same AchievementInfo list as ACSAchievementInfoResp but has no error code.
        /// </summary>
        public List<AchievementInfo> infos = new List<AchievementInfo>();
    }

    public class ACSAchievementInfoReq
    {
        public long roleID;
    }

    public class ACSAchievementInfoResp
    {
        public int nErrorCode;
        public List<AchievementInfo> infos = new List<AchievementInfo>();
    }

    public class ACSAchievementPrizeReq
    {
        public int type;
    }

    public class ACSAchievementPrizeResp
    {
        public int nErrorCode;
        /// <summary>
        /// Holds a single AchievementInfo, not a list, and starts null.
        /// </summary>
        public AchievementInfo infos;
    }

    public class ACSActActionReq
    {
        public int nID;
    }

    public class ACSActActionResp
    {
        public int nErrorCode;
        public ActivityInfo activityInfo;
    }

    public class ACSActionResp
    {
        public int nErrorCode;
        public int actSubType;
    }

    public class ACSCDKeyReq
    {
        /// <summary>
        /// A new request defaults to CDKey_Normal, 0.
        /// </summary>
        public CDKeyType type;
        public string szCDKey = string.Empty;
    }

    public class ACSCDKeyResp
    {
        public int nErrorCode;
        public List<ItemBase> arrItem = new List<ItemBase>();
    }

    /// <summary>
    /// An empty request: only its type tells the server what is asked. The same holds for the other
    /// empty requests here.
    /// </summary>
    public class ACSCheckWeiXinPrizeGotReq
    {
    }

    public class ACSCheckWeiXinPrizeGotResp
    {
        public int nErrorCode;
        /// <summary>
        /// An int flag, not a bool.
        /// </summary>
        public int hasGot;
    }

    public class ACSClickScreenReq
    {
    }

    public class ACSClickScreenResp
    {
        public int nErrorCode;
        public List<ItemBase> prizeList = new List<ItemBase>();
    }

    public class ACSFackbookInviteFriendReq
    {
        /// <summary>
        /// Defaults to OPT_REFRESH, 0, the only option defined.
        /// </summary>
        public FacebookInviteFriendActOpt opt;
        public int friendCount;
    }

    public class ACSFackbookInviteFriendResp
    {
        public int nErrorCode;
    }

    public class ACSGetActivityInfoNoti
    {
        public ActivityInfo activityInfo;
    }

    public class ACSGetActivityInfoReq
    {
        public long nRoleID;
    }

    public class ACSGetActivityInfoResp
    {
        public int nErrorCode;
        /// <summary>
        /// Frame records and activity records arrive as two separate lists.
        /// </summary>
        public List<ActivityFrameInfo> arrFrameInfo = new List<ActivityFrameInfo>();
        public List<ActivityInfo> arrActivityInfo = new List<ActivityInfo>();
    }

    public class ACSGetGuildActInfoReq
    {
        /// <summary>
        /// GuildActType defines only 1, so a new request has a guildActType of 0, which names no
        /// member until it is set.
        /// </summary>
        public GuildActType guildActType;
        public int guildID;
    }

    public class ACSGetGuildActInfoResp
    {
        public int nErrorCode;
        public List<GuildInfo> arrGuildInfo = new List<GuildInfo>();
        public int nSelfDonate;
        public int nPrizeLimit;
        /// <summary>
        /// An int, not an ActivityState.
        /// </summary>
        public int State;
    }

    public class ACSGetKiKiMapReq
    {
        /// <summary>
        /// Defaults to KIKI_MAP_INFO_ALL, 0, which ALL also names.
        /// </summary>
        public KiKiMapInfoType type;
    }

    public class ACSGetKiKiMapResp
    {
        public int nErrorCode;
        public KiKiMapBrief briefInfo;
        public List<KPointInfo> pointInfos = new List<KPointInfo>();
    }

    public class ACSGetPointOnlineActReq
    {
    }

    public class ACSGetPointOnlineActResp
    {
        public int nErrorCode;
        public List<int> arrTimePoint = new List<int>();
    }

    public class ACSGetPrizeReq
    {
        public int nID;
    }

    public class ACSGetPrizeResp
    {
        public int nErrorCode;
    }

    public class ACSGetRaffleFrameInfoReq
    {
    }

    public class ACSGetRaffleFrameInfoResp
    {
        public int nErrorCode;
        public List<RflFrameInfo> arrFrameInfo = new List<RflFrameInfo>();
    }

    public class ACSGetRaffleInfoReq
    {
        /// <summary>
        /// RaffleType starts at 1, so a new request's type of 0 names no member until it is set.
        /// This holds for every raffle request below.
        /// </summary>
        public RaffleType type;
    }

    public class ACSGetRaffleInfoResp
    {
        public int nErrorCode;
        public List<RflInfo> arrInfo = new List<RflInfo>();
    }

    public class ACSGetRafflePrizeReq
    {
        public RaffleType type;
    }

    public class ACSGetRafflePrizeResp
    {
        public int nErrorCode;
        public List<ItemBase> arrPrize = new List<ItemBase>();
    }

    public class ACSGetRaffleRecordReq
    {
        public int rcdType;
        public RaffleType rflType;
    }

    public class ACSGetRaffleRecordResp
    {
        public int nErrorCode;
        public RaffleType rflType;
        public List<RflCommonRecord> arrCommonRecord = new List<RflCommonRecord>();
        public List<RflSelfRecord> arrSelfRecord = new List<RflSelfRecord>();
    }

    public class ACSGetSpecialActInfoReq
    {
        public long nRoleID;
    }

    public class ACSGetSpecialActInfoResp
    {
        public int nErrorCode;
        public List<SpecialActInfo> arrSpecialActInfo = new List<SpecialActInfo>();
    }

    public class ACSKiKiOperateReq
    {
        /// <summary>
        /// KiKiOperate starts at 1, so opt must be set before sending. moveToPoint starts null.
        /// </summary>
        public KiKiOperate opt;
        public KPoint moveToPoint;
        public int wishDicePoint;
    }

    public class ACSKiKiOperateResp
    {
        public int nErrorCode;
        public List<KPath> paths = new List<KPath>();
        public KiKiMapBrief briefInfo;
    }

    public class ACSRaffleOperateReq
    {
        public int id;
        /// <summary>
        /// Defaults to RAFFLE_OP_REFRESH, 0.
        /// </summary>
        public RaffleOperate operate;
        public RaffleType type;
        public int times;
    }

    public class ACSRaffleOperateResp
    {
        public int nErrorCode;
        public RaffleOperate operate;
        public RaffleType type;
        public List<ItemBase> prizeList = new List<ItemBase>();
        public int resultID;
    }

    public class ACSRaffleResp
    {
        public int nErrorCode;
    }

    public class ACSRecvPrizeReq
    {
        /// <summary>
        /// ActivityType starts at 1, so a new request's actType of 0 names no member.
        /// </summary>
        public ActivityType actType;
        public int actSubType;
    }

    public class ACSRecvPrizeResp
    {
        public int nErrorCode;
    }

    public class ACSSpecialActionReq
    {
        public long nRoleID;
        /// <summary>
        /// Defaults to SpecialActType.None, 0.
        /// </summary>
        public SpecialActType nActType;
        public int nUseRaffleCard;
        public int createRoleDays;
    }

    public class ACSSpecialActionResp
    {
        public int nErrorCode;
        public SpecialActInfo stSpecialActInfo;
    }

    public class ACSVoteStarsReq
    {
        /// <summary>
        /// VoteActOpt starts at 1, so a new request's opt of 0 names no member until it is set.
        /// </summary>
        public VoteActOpt opt;
        public long roleID;
        public long aimRoleID;
        public int index;
        public string pictureURL = string.Empty;
        public string pictureID = string.Empty;
        public List<int> arrIndex = new List<int>();
        public List<long> arrRoleid = new List<long>();
        public List<ItemBase> voteUseItem = new List<ItemBase>();
    }

    public class ACSVoteStarsResp
    {
        public int nErrorCode;
        public List<VoteActInfo> actInfos = new List<VoteActInfo>();
        public List<VotePlayerProfile> playerProfile = new List<VotePlayerProfile>();
        public List<VoteRankPrize> rankPrize = new List<VoteRankPrize>();
        public List<ItemBase> voteUseItem = new List<ItemBase>();
        public int likes;
    }

    public class ACSWishStarReq
    {
        public int id;
        public int index;
        /// <summary>
        /// Defaults to WishStarActOpt_Wish, 0, its only member.
        /// </summary>
        public WishStarActOpt opt;
    }

    public class ACSWishStarResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// State of an activity entry: open (not done), ready (claimable) or got (claimed).
    /// </summary>
    public enum ActivityState
    {
        /// <summary>
        /// Only 0 to 5 have their own values, and every later member is an alias of open, ready or
        /// got. For example ACT_CANRECVEVED and kGetPrize both equal 1, so a state read under
        /// either name passes DailyConfirmPanel's EStateReady check.
        /// </summary>
        EStateOpen = 0,
        EStateReady = 1,
        EStateGet = 2,
        /// <summary>
        /// Expire and OpenRank have no aliases. DailyConfirmPanel shows them, like open, with the
        /// "lack_of" text and a gray button.
        /// </summary>
        EStateExpire = 3,
        EStateOpenRank = 4,
        ActivityState_Share = 5,
        /// <summary>
        /// Aliases compare equal to the member they name, so a switch over ActivityState cannot use
        /// two names with the same value as separate case labels.
        /// </summary>
        ActivityState_InProgress = EStateOpen,
        ACT_NOTCOMPLETE = EStateOpen,
        AS_WAITTING = EStateOpen,
        ACTIVITY_STATE_NOT_READY = EStateOpen,
        ACTIVITY_FIRST_COME = EStateOpen,
        kNotAccess = EStateOpen,
        WEDDING_NO_ENOUGH = EStateOpen,
        ActivityState_CanReceive = EStateReady,
        ACT_CANRECVEVED = EStateReady,
        AA_READY = EStateReady,
        ACTIVITY_STATE_READY = EStateReady,
        ACTIVITY_COMPLETE = EStateReady,
        kGetPrize = EStateReady,
        WEDDING_OPENED = EStateReady,
        ActivityState_HasGet = EStateGet,
        ACT_HASRECVEVED = EStateGet,
        ACTIVITY_STATE_COMPLETE = EStateGet,
        ACTIVITY_BUY = EStateGet,
        kHasPrize = EStateGet,
        WEDDING_OPENED_ALREADY_EXCHANGE = EStateGet,
    }

    public enum ActivityType
    {
        PowerGift = 1,
        SlotsGift = 2,
    }

    public enum CDKeyType
    {
        CDKey_Normal = 0,
        CDKey_WeChat = 1,
    }

    public enum FacebookInviteFriendActOpt
    {
        OPT_REFRESH = 0,
    }

    public enum GuildActType
    {
        eGuildDonat = 1,
    }

    public enum KiKiMapInfoType
    {
        KIKI_MAP_INFO_ALL = 0,
        /// <summary>
        /// Equals KIKI_MAP_INFO_ALL, 0.
        /// </summary>
        ALL = KIKI_MAP_INFO_ALL,
        KIKI_MAP_INFO_BRIEF = 1,
        KIKI_MAP_INFO_POINTS = 2,
    }

    public enum KiKiOperate
    {
        /// <summary>
        /// DICE, CHANGE and NEXT are aliases of roll (1), choose role (4) and exit dungeon (5).
        /// NOTTRIGGER, 6, has no long name.
        /// </summary>
        KIKI_OPT_ROLL = 1,
        DICE = KIKI_OPT_ROLL,
        KIKI_OPT_MOVE = 2,
        MOVE = KIKI_OPT_ACCIDENT_MOVE,
        KIKI_OPT_ACCIDENT_MOVE = 3,
        KIKI_OPT_CHOOSE_ROLE = 4,
        CHANGE = KIKI_OPT_CHOOSE_ROLE,
        KIKI_OPT_EXIT_DUNGEON = 5,
        NEXT = KIKI_OPT_EXIT_DUNGEON,
        NOTTRIGGER = 6,
    }

    public enum RaffleOperate
    {
        RAFFLE_OP_REFRESH = 0,
        /// <summary>
        /// The long RAFFLE_OPERATE_ names are aliases: refresh is 0 and shake equals draw, 1.
        /// </summary>
        RAFFLE_OPERATE_REFRESH = RAFFLE_OP_REFRESH,
        RAFFLE_OP_DRAW = 1,
        RAFFLE_OPERATE_SHAKE = RAFFLE_OP_DRAW,
    }

    public enum RaffleType
    {
        RflTypeDay = 1,
        /// <summary>
        /// Equals RflTypeDay, 1, the only raffle type.
        /// </summary>
        RFL_RUNE = RflTypeDay,
    }

    public enum SpecialActType
    {
        /// <summary>
        /// The default of a new SpecialActType field.
        /// </summary>
        None = 0,
        EACT_DAILYSPECIALMONSTER = 1,
        EACT_DAILYSPECIALBOSS = 2,
        EACT_DAILYSPECIALLEGANCY = 3,
        EACT_DAILYSPECIALSWORD = 4,
        EACT_LUCKYRAFFLE = 5,
        EACT_LUCKYRAFFLE2 = 6,
        EACT_TOTALLOGIN = 7,
        EACT_TIMEINSTANCE = 8,
        /// <summary>
        /// From 8 on several names share a value: SA_Type_IncStamina is 8, Slots is 9, and
        /// LuckyDraw and SAT_LUCKY_SHAKE are both 11. SPA_FIRST (18) and
        /// SpecialActType_OneYuanScore (19) have no aliases.
        /// </summary>
        SA_Type_IncStamina = EACT_TIMEINSTANCE,
        EACT_TIGERMACHINE = 9,
        Slots = EACT_TIGERMACHINE,
        EACT_PUNCHCARDMACHINE = 10,
        SpecialAct_Raffle_Coin = 11,
        LuckyDraw = SpecialAct_Raffle_Coin,
        SAT_LUCKY_SHAKE = SpecialAct_Raffle_Coin,
        SpecialAct_Raffle_Coin10 = 12,
        SAT_LUCKY_SHAKE_10 = SpecialAct_Raffle_Coin10,
        SpecialAct_Raffle_Good1 = 13,
        SAT_LUCKY_TOP = SpecialAct_Raffle_Good1,
        SpecialAct_Raffle_Good10 = 14,
        SAT_LUCKY_TOP_10 = SpecialAct_Raffle_Good10,
        SpecialAct_Raffle_Special = 15,
        SAT_GOD_PRAY = SpecialAct_Raffle_Special,
        SpecialAct_Raffle_Special10 = 16,
        SAT_GOD_PRAY_10 = SpecialAct_Raffle_Special10,
        SpecialAct_Raffle_Coin_Hign = 17,
        SPA_FIRST = 18,
        SpecialActType_OneYuanScore = 19,
    }

    public enum VoteActOpt
    {
        EnmVoteActOpt_GetOpenAct = 1,
        EnmVoteActOpt_Sign = 2,
        EnmVoteActOpt_ModifyPicture = 3,
        EnmVoteActOpt_GetInfo = 4,
        /// <summary>
        /// Equals EnmVoteActOpt_GetInfo, 4; VoteActOpt_getSpecProfile below likewise equals 10.
        /// </summary>
        GetMyProfile = EnmVoteActOpt_GetInfo,
        EnmVoteActOpt_GetInfoByIndex = 5,
        EnmVoteActOpt_GmVote = 6,
        EnmVoteActOpt_GetMyIDols = 7,
        EnmVoteActOpt_GetMyFollowers = 8,
        EnmVoteActOpt_GetMyUseItem = 9,
        EnmVoteActOpt_GmGetProfile = 10,
        VoteActOpt_getSpecProfile = EnmVoteActOpt_GmGetProfile,
        EnmVoteActOpt_GmGetPrizeInfo = 11,
    }

    public enum WishStarActOpt
    {
        WishStarActOpt_Wish = 0,
    }

    public class AchievementInfo
    {
        public int level;
        public long prizeLv;
        public long progress;
        public int type;
    }

    public class ActivityFrameInfo
    {
        public int BigType;
        public int EndTime;
        public int Open;
        public int PreTime;
        public int PrizeTime;
        public int StartTime;
        public int Type;
    }

    public class ActivityInfo
    {
        public int BigType;
        public int ID;
        public int option_1;
        public int option_2;
        public int option_3;
        public int option_4;
        public int option_5;
        public int Progress_1;
        public int Progress_2;
        public int Progress_3;
        /// <summary>
        /// Defaults to EStateOpen, 0, in a new ActivityInfo.
        /// </summary>
        public ActivityState State;
        public int StdValue_1;
        public int Type;
    }

    public class KPath
    {
        /// <summary>
        /// A list of points in order, and ACSKiKiOperateResp can return several paths.
        /// </summary>
        public List<KPoint> points = new List<KPoint>();
    }

    public class KPoint
    {
        public int x;
        public int y;
    }

    public class KPointInfo
    {
        public List<KAttr> attrs = new List<KAttr>();
        public KPoint point;
    }

    public class KiKiMapBrief
    {
        /// <summary>
        /// Unsigned, unlike the signed endurance counts. curPos starts null.
        /// </summary>
        public uint curLayer;
        public KPoint curPos;
        public int endurance;
        public int enduranceLimit;
    }

    public class RflCommonRecord
    {
        public int nTime;
        public string szRoleName = string.Empty;
        public List<ItemBase> arrItem = new List<ItemBase>();
    }

    public class RflFrameInfo
    {
        public int endTime;
        public int startTime;
        public RaffleType type;
    }

    public class RflInfo
    {
        public List<ItemBase> arrGoRaffleUse = new List<ItemBase>();
        public List<RflPrize> arrPrize = new List<RflPrize>();
        public List<ItemBase> arrRefreshUse = new List<ItemBase>();
        /// <summary>
        /// canRefresh and hasPrize are int flags, not bools.
        /// </summary>
        public int canRefresh;
        public int hasPrize;
        public RaffleType type;
    }

    public class RflPrize
    {
        public List<ItemBase> arrItem = new List<ItemBase>();
        public int id;
    }

    public class RflSelfRecord
    {
        public int nTime;
        public List<ItemBase> arrItem = new List<ItemBase>();
    }

    public class SpecialActInfo
    {
        public SpecialActType actType;
        public List<TotalLoginInfo> arrtotalLogin = new List<TotalLoginInfo>();
        public int BigType;
        public int freeTimes;
        public int ifOpen;
        public List<ItemBase> itemsToGet = new List<ItemBase>();
        public int itemsToUse;
        public int nextCDTime;
        public int nRaffleResult;
        public List<TimeSegment> timeSegment = new List<TimeSegment>();
        public int timesToBigPrize;
        public int TotalGet;
        public int Type;
    }

    public class TimeSegment
    {
        public int nCnt;
        public int nEnd;
        public int nIfGot;
        public int nStart;
    }

    public class VoteActInfo
    {
        public int disappearTime;
        public int index;
        public int preStartTime;
        public int signedInPlayersCount;
        public int signStartTime;
        /// <summary>
        /// Defaults to 0, which no VoteActType member names because they start at 1.
        /// </summary>
        public VoteActType type;
        public int voteEndTime;
        public int voteStartTime;
    }

    public class VotePlayerProfile
    {
        public int likes;
        public string pictureID = string.Empty;
        public string pictureURL = string.Empty;
        public long roleID;
        /// <summary>
        /// Defaults to Null, 0.
        /// </summary>
        public VoteActPicState state;
    }

    public class VoteRankPrize
    {
        public List<ItemBase> prizeList = new List<ItemBase>();
        public int start;
    }

    public class TotalLoginInfo
    {
        /// <summary>
        /// Defaults to EStateOpen, 0.
        /// </summary>
        public ActivityState State;
        public List<ItemBase> arrItem = new List<ItemBase>();
    }

    public class KAttr
    {
        /// <summary>
        /// Defaults to NORMAL, 0. Each attribute carries both an int and a string value, and the
        /// string starts as string.Empty.
        /// </summary>
        public KiKiMapStepAttr key;
        public int valueInt;
        public string valueStr = string.Empty;
    }

    public enum KiKiMapStepAttr
    {
        NORMAL = 0,
        ANIM = 1,
        SMALL_BOX = 2,
        BIG_BOX = 3,
    }

    public enum VoteActType
    {
        VoteActType_INDIVIDUAL = 1,
        VoteActType_picture = 2,
        TYPE_HERO = 3,
        YY = 4,
    }

    public enum VoteActPicState
    {
        Null = 0,
        Check = 1,
        Accepted = 2,
        Refused = 3,
    }
}
