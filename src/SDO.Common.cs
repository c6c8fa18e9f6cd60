/*
 * Holds the enums and data classes shared by the chat, control and game area messages: roles,
 * rooms, guilds, items, ranks and avatars. The types only carry values, and no method here checks
 * or converts them. Many enums give one number several names. A field of enum type starts at zero,
 * so a new object reads as whichever member, if any, has the value 0. Lists and strings start
 * empty, while nested objects start as null unless a field sets one, as RolePublicInfo does for
 * its head picture.
 */
using System;
using System.Collections.Generic;

namespace SDO
{
    public enum ActStatus
    {
        ACT_STATUS_NONE = 0,
        ACT_STATUS_DONE = 1,
    }

    /// <summary>
    /// Its two values equal ActionID.AID_HIDSITDOWN and AID_MOUNT, so a cast between the two enums
    /// keeps those meanings. The value 0 has no name here.
    /// </summary>
    public enum ActionState
    {
        AS_HIDSITDOWN = 3,
        AS_MOUNT = 5,
    }

    /// <summary>
    /// Agree and reject each have three aliases with the same number, so the aliases compare equal.
    /// Enum.ToString on such a value is not guaranteed to return any particular one of the names. A
    /// new answer field starts at 0, which reads as reject.
    /// </summary>
    public enum Answer
    {
        AN_REJECT = 0,
        AN_AGREE = 1,
        EnmAnswer_NO = AN_REJECT,
        EnmAnswer_YES = AN_AGREE,
        Answer_Cancel = AN_REJECT,
        Answer_OK = AN_AGREE,
    }

    /// <summary>
    /// Private has two aliases with the value 1, and a new chat field starts at Current (0).
    /// </summary>
    public enum ChatType
    {
        Current = 0,
        Private = 1,
        CHAT_TYPE_PRIVATE = Private,
        PRIVATE_CHAT = Private,
        Guild = 2,
        SmallSpeaker = 3,
        BigSpeaker = 4,
        USpeaker = 5,
    }

    public enum FSBType
    {
        FST_SHOW_INFO = 0,
        FST_GET_BOX = 1,
        FST_ADVANCE_INFO = 2,
    }

    public enum FSBState
    {
        FST_IF_GETTED = 1,
    }

    /// <summary>
    /// Three names share 0 and two share 1, so a new field reads as GAMEMEANS_COMPETITION.
    /// </summary>
    public enum GameMeans
    {
        GAMEMEANS_COMPETITION = 0,
        ASPlayer = GAMEMEANS_COMPETITION,
        GM_Join = GAMEMEANS_COMPETITION,
        GAMEMEANS_OBSERVE = 1,
        ASObserver = GAMEMEANS_OBSERVE,
    }

    /// <summary>
    /// MALE and Boy alias Gender_Male, and FEMALE aliases Gender_Female. RolePublicInfo and
    /// RoleChannelIdleInfo keep gender as a plain int, so any int can sit there, including ones
    /// with no member; RankRoleUnit uses this enum.
    /// </summary>
    public enum Gender
    {
        Gender_None = 0,
        Gender_Male = 1,
        MALE = Gender_Male,
        Boy = Gender_Male,
        Gender_Female = 2,
        FEMALE = Gender_Female,
    }

    /// <summary>
    /// Steps of the new player guide in the order they are reached (compared as numbers).
    /// </summary>
    public enum GuideStage
    {
        /// <summary>
        /// The values run from 1 to 13 with no gaps and no 0, so a new field of this type holds no
        /// named stage.
        /// </summary>
        GS_NEW_PROCESS_1 = 1,
        GS_NEW_PROCESS_2 = 2,
        GS_MISSION_CLICK_1_4 = 3,
        GS_MISSION_RECEIVE_1_4 = 4,
        GS_NEW_PLAYER_MENU_9 = 5,
        GS_NEW_ONGIFT_EXPERENCE = 6,
        AvatarExperience = 7,
        AvatarQuickBuy = 8,
        AvatarToPay = 9,
        GUIDE11502 = 10,
        GUIDE12702 = 11,
        BASE_SONGLIST_EASY_TUTORIAL = 12,
        BASE_SONGLIST_EASY_TUTORIAL_FINISH = 13,
    }

    /// <summary>
    /// The values start at 1, so GuildBuildInfo.ID on a new object is 0, which names no building.
    /// GUILDBUILD_STOREHOUSE has the same value as Guild_Warehouse.
    /// </summary>
    public enum GuildBuildType
    {
        Guild_Office = 1,
        Guild_WorkShop = 2,
        Guild_Supper = 3,
        Guild_Warehouse = 4,
        GUILDBUILD_STOREHOUSE = Guild_Warehouse,
    }

    /// <summary>
    /// A guild post power. Powers are bits of a post's power mask.
    /// </summary>
    public enum GuildPowerType
    {
        /// <summary>
        /// Each value is a single bit, so powers combine with |. For example, EGP_Appoint |
        /// EGP_EditNotice is 3, and (mask &amp; EGP_SetPersonJob) != 0 tests for one power.
        /// </summary>
        EGP_Appoint = 1,
        EGP_EditNotice = 2,
        EGP_SetPersonJob = 4,
        EGP_LvVmThreeSpeed = 8,
        GPT_ALLOW_ENTER_VOICE = 16,
    }

    public enum GuildRewardState
    {
        eGuildRewardState_Open = 0,
        eGuildRewardState_Close = 1,
    }

    /// <summary>
    /// The numbers 1 to 9 are plain values, not bits.
    /// </summary>
    public enum ItemType
    {
        ITEMTYPE_FASHION = 1,
        ITEMTYPE_DECORATE = 2,
        ITEMTYPE_EMOTION = 3,
        ITEMTYPE_PERSONALITY = 4,
        ITEMTYPE_FRAME = 5,
        ITEMTYPE_RIDE = 6,
        ITEMTYPE_CEREMONY = 7,
        EIT_SUIT = 8,
        EIT_CHIP = 9,
    }

    public enum OnlineState
    {
        OFFLINE = 0,
        OnlineState_Offline = OFFLINE,
        USER_ONLINE = 1,
    }

    public enum PicType
    {
        PicType_Little = 0,
    }

    public enum PlayerRoomState
    {
        PLAYERSTATE_NOTREADY = 0,
        PRS_Ready = 1,
        PLAYERSTATE_INROOM_OBSERVER = 2,
    }

    /// <summary>
    /// Five members have an underscored alias with the same value, while RankType_FighterScore has
    /// no alias. A new request's rankType is RankTypeNone (0).
    /// </summary>
    public enum RankType
    {
        RankTypeNone = 0,
        RankTypeLevel = 1,
        RankTypeAllConsume = 2,
        RankType_AllConsume = RankTypeAllConsume,
        RankTypeTodayConsume = 3,
        RankType_TodayConsume = RankTypeTodayConsume,
        RankTypeGuild = 4,
        RankType_Guild = RankTypeGuild,
        RankTypeHorn = 5,
        RankTypeLover = 6,
        RankType_Lover = RankTypeLover,
        RankTypeCloth = 7,
        RankTypeCharm = 8,
        RankTypeChallenge = 9,
        RankType_FighterScore = 10,
    }

    public enum RflLogType
    {
        RFL_REC_TYPE_SELF = 0,
        RFL_REC_TYPE_OTHERS = 1,
    }

    public enum RoleInfoScope
    {
        RoleInfoScope_Public = 1,
        RoleInfoScope_Private = 2,
    }

    /// <summary>
    /// Parts of a role's personal data; the request's type is a mask of them.
    /// </summary>
    public enum RolePersonType
    {
        /// <summary>
        /// RPT_NICK | Tel is 1 | 16 = 17, and values above 31 hold no named part.
        /// </summary>
        RPT_NICK = 1,
        RPT_ROLE_NAME_COLOR = 2,
        Word = 4,
        QQ = 8,
        Tel = 16,
    }

    public enum RoleType
    {
        Role = 0,
        Npc = 1,
        AINpc = 2,
        DanceRole = 3,
        ROLE_TYPE_SPRITE = 4,
    }

    /// <summary>
    /// Wedding here is 2 while RealmType.Wedding is 4, so a cast between the two enums does not
    /// carry that meaning across. A new field reads as Dance.
    /// </summary>
    public enum RoomType
    {
        Dance = 0,
        Leisure = 1,
        Wedding = 2,
        RT_WEDDING = Wedding,
        RoomDanceFirstPlayType = 3,
        RoomTeamType = 4,
    }

    /// <summary>
    /// Where a request or an item change comes from; values are bits that callers combine.
    /// </summary>
    public enum SourceChannel
    {
        /// <summary>
        /// SC_NONE is 0, the empty set. The enum has no Flags attribute, so Enum.ToString on a
        /// combination such as SC_Drawing | SC_QUEST_DRAW_BONUS (0x30, which is 48) returns "48"
        /// instead of the member names.
        /// </summary>
        SC_NONE = 0,
        enmSourceChannel_Default = SC_NONE,
        enmSourceChannel_Mission = 0x1,
        enmSourceChannel_Quest = 0x2,
        enmSourceChannel_Quest_Love = 0x4,
        SC_ActivityGallery = 0x8,
        SC_Drawing = 0x10,
        SC_QUEST_DRAW_BONUS = 0x20,
        SC_Trigger_God_Use = 0x40,
        SC_Trigger_God_ItemDelete = 0x80,
        SC_Trigger_God_ItemUpdate = 0x100,
        SC_Trigger_TimeLimit = 0x200,
        SOURCE_CHANNEL_8KEY = 0x400,
        SOURCE_CHANNEL_FRIEND_MAIN_UI = 0x800,
        SOURCE_CHANNEL_FRIEND_CHAT_UI = 0x1000,
        FRIEND_SOURCE_GUILD = 0x2000,
        SourceChannel_Avatar = 0x4000,
        SourceChannel_Rank = 0x8000,
        SourceChannel_PKRankList = 0x10000,
        EnmSrcCh_ACT = 0x20000,
        /// <summary>
        /// The highest bit is 0x40000, so all nineteen flags fit in an int.
        /// </summary>
        EnmSrcCh_SimpleInfo_CelebrityRank = 0x40000,
    }

    public enum TopThreeRank
    {
        TopThreeRank_First = 1,
        TopThreeRank_Second = 2,
        TopThreeRank_Third = 3,
    }

    public enum VIPConfigType
    {
        VIP_STOREFREE = 1,
        VIP_STOREFRESH = 2,
        VIPConfigType_BuyPhysicalLimit = 3,
        VIP_DIRECT_STAMINA = 4,
        VIPTRAILEFFECT = 5,
        PATHIND = 6,
        CardLuckyDraw = 7,
        Guild_LimitLevel = 8,
        Guild_BuyQuickStone = 9,
        kGuildTask = 10,
    }

    public class ActSubInfo
    {
        public ActStatus actStatus;
        public int actSubType;
        public List<ItemBase> prizeList = new List<ItemBase>();
    }

    public class AvatarInfo
    {
        public uint grade;
        public int nScore;
        public List<AvatarItem> arrAvatarItem = new List<AvatarItem>();
    }

    public class AvatarItem
    {
        /// <summary>
        /// stItemAttr starts as null on a new item.
        /// </summary>
        public bool bEnable;
        public int nItemID;
        /// <summary>
        /// The instance id is an unsigned 64-bit number, separate from the int item id.
        /// </summary>
        public ulong nItemInsID;
        public uint nQuantity;
        public AttrInfo stItemAttr;
    }

    public class FetePlayerInfo
    {
    }

    public class GuildBuildInfo
    {
        public GuildBuildType ID;
        public int Level;
    }

    /// <summary>
    /// Mixes unsigned and signed counters: wealth, medal, state and id are uint, while level,
    /// member counts and money are int, so arithmetic between them needs casts.
    /// </summary>
    public class GuildInfo
    {
        public uint currWealth;
        public string declaration = string.Empty;
        public uint guildID;
        public int guildLevel;
        public uint guildMedal;
        public string guildName = string.Empty;
        public uint guildState;
        public string lastGuildName = string.Empty;
        public long masterID;
        public int memberNum;
        public int memContain;
        public int money;
        public int nGuildJoinType;
        public int nLastDisbandTime;
        public int nZoneID;
        public List<GuildBuildInfo> arrBuildInfo = new List<GuildBuildInfo>();
        public List<ItemBase> guildItemList = new List<ItemBase>();
    }

    public class GuildMemberTask
    {
        public int nState;
        public int nStdValue;
        public int nTaskArgv;
        public int nTaskID;
        public int nTaskType;
    }

    public class ItemBase
    {
        public int nItemID;
        public uint nQuantity;
    }

    public class ItemGained
    {
        public List<ItemBase> arrItemBase = new List<ItemBase>();
    }

    public class PKPlayerInfo
    {
        public long roleID;
    }

    public class RankInfoUnit
    {
        /// <summary>
        /// roleInfo and ohterInfo are both RankRoleUnit and start null. rankValue and showRankValue
        /// are separate numbers, and nothing here links them.
        /// </summary>
        public int currRank;
        public int lastRank;
        public RankRoleUnit ohterInfo;
        public RankType rankType;
        public long rankValue;
        public RankRoleUnit roleInfo;
        public long showRankValue;
    }

    public class RoleActInfo
    {
    }

    public class RoleGeneralInfo
    {
        public RolePublicInfo stRolePublicInfo;
        public int nOfflineTime;
        public OnlineState onlineState;
    }

    public class RoleGuildInfo
    {
    }

    public class RoleItemBuffer
    {
    }

    public class RoleLoverInfo
    {
        public long loverID;
        public int nKeepsakeLevel;
        public int nKeepsakeSEID;
    }

    /// <summary>
    /// A role's head picture: which picture, and whether it is a stock or an uploaded one.
    /// </summary>
    public class HeadPic
    {
        /// <summary>
        /// RankRoleUnit repeats headID and headType as plain fields of its own instead of holding a
        /// HeadPic.
        /// </summary>
        public uint headID;
        public uint headType;
    }

    public class RolePublicInfo
    {
        public int nPower;
        public int nDance;
        public int nNameRGB;
        public bool bIsTV;
        /// <summary>
        /// This field is set to a new HeadPic here, so unlike the other nested objects it is never
        /// null on a fresh RolePublicInfo; its ids start at 0.
        /// </summary>
        public HeadPic stHeadPic = new HeadPic();
        public long nRoleID;
        public string szRoleName = string.Empty;
        public int gender;
        public int nLevel;
        public int vipLevel;
    }

    public class RoleRoomDetailInfo
    {
        public RoleRoomGeneralInfo stRoleRoomGeneralInfo;
        public int nPosID;
        public int nPosIdex;
        public long nPlaneRoleID;
    }

    public class RoleRoomGeneralInfo
    {
        public long nRoleID;
        /// <summary>
        /// A new object reads as not ready, competing, on the red team and not host.
        /// </summary>
        public PlayerRoomState playerRoomState;
        public GameMeans gameMeans;
        public bool bIsHost;
        public Team team;
        public ActionState acState;
    }

    /// <summary>
    /// Players and observers sit in separate lists. Nothing in the type keeps the player lists the
    /// same length or in the same order, so any pairing by index is up to the code that fills them.
    /// </summary>
    public class RoomDetailInfo
    {
        public List<RolePublicInfo> arrObserverPublicInfo = new List<RolePublicInfo>();
        public List<AvatarInfo> arrPlayerAvatarInfo = new List<AvatarInfo>();
        public List<RolePublicInfo> arrPlayerPublicInfo = new List<RolePublicInfo>();
        public List<RoleRoomDetailInfo> arrPlayerRoomDetailInfo = new List<RoleRoomDetailInfo>();
        public List<RoleGuildInfo> arrRoleGuildInfo = new List<RoleGuildInfo>();
        public List<RoleItemBuffer> arrRoleItemBuffer = new List<RoleItemBuffer>();
        public List<RoleLoverInfo> arrRoleLoverInfo = new List<RoleLoverInfo>();
        public RoomGeneralInfo stRoomGeneralInfo;
    }

    public class RoomGeneralInfo
    {
        public GamePlayMode gameMode;
        public PlayType gamePlay;
        public SongDifficulty musicLevel;
        public int nBackgroundID;
        public int nChannelID;
        public int nCreateRoomPrice;
        public int nCreateRoomTime;
        public int nCurObserverCount;
        public int nCurPlayerCount;
        public int nFemaleCount;
        public long nHostID;
        public long nLoverID;
        public int nLuxury;
        public int nMaxPlayerCount;
        public int nMusicID;
        public long nOwnerID;
        public int nRoomID;
        public int nRoomIndex;
        public int nRoomTopTime;
        public int nSceneID;
        public int nServerID;
        /// <summary>
        /// This is unsigned, while GASRoomInfoUpdatedNoti carries the time limit as an int. An
        /// unchecked cast of -1 to uint gives 4294967295.
        /// </summary>
        public uint nTimeLimit;
        public int nValidPlaceCount;
        public int nWeddingID;
        public int roomOption;
        public RoomState roomState;
        public RoomType roomType;
        public string szHostName = string.Empty;
        public string szPassword = string.Empty;
        public string szRoomName = string.Empty;
        public List<int> arrWeddingItem = new List<int>();
        public int nStageID;
        /// <summary>
        /// Holds a SourceChannel value, so it can hold a combination of bits; a new room reads as
        /// SC_NONE.
        /// </summary>
        public SourceChannel source;
    }

    public class RASGetRankReq
    {
        public int mode;
        public RankType rankType;
        public int pageID;
        /// <summary>
        /// The only difference from RASGetAllRankReq is this list of 64-bit options, which starts
        /// empty.
        /// </summary>
        public List<long> optionArr = new List<long>();
    }

    public class RASGetRankResp
    {
        public int nErrorCode;
        public int mode;
        public RankType rankType;
        public List<RankInfoUnit> rankInfoList = new List<RankInfoUnit>();
        public List<RankType> openRank = new List<RankType>();
    }

    public class RASGetAllRankReq
    {
        public int mode;
        public RankType rankType;
        public int pageID;
    }

    public class RASGetAllRankResp
    {
        public int nErrorCode;
        public int mode;
        public RankType rankType;
        public List<RankInfoUnit> rankInfoList = new List<RankInfoUnit>();
    }

    /// <summary>
    /// Carries one content string for every role in destRoleIDList, and the list starts empty.
    /// </summary>
    public class CHSCenterMultiCastChatReq
    {
        public long roleID;
        public ChatType multiType;
        public List<long> destRoleIDList = new List<long>();
        public string content = string.Empty;
    }

    public class CHSCenterMultiCastChatResp
    {
        public int nErrorCode;
    }

    public class AttrInfo
    {
        public int nMan;
        public int nInt;
        public int nDex;
        public int nPer;
        public int nCha;
        public int nFee;
    }

    /// <summary>
    /// gender is typed Gender here. headID and headType sit directly on the unit instead of in a
    /// HeadPic, and vipLevel and zoneID are uint.
    /// </summary>
    public class RankRoleUnit
    {
        public long entityID;
        public Gender gender;
        public uint headID;
        public uint headType;
        public int level;
        public string name = string.Empty;
        public uint vipLevel;
        public uint zoneID;
    }

    /// <summary>
    /// AfterMovie and ROOMSTATE_GAME_AFTER share 2, and a new room reads as Waiting.
    /// </summary>
    public enum RoomState
    {
        Waiting = 0,
        Game = 1,
        AfterMovie = 2,
        ROOMSTATE_GAME_AFTER = AfterMovie,
    }
}
