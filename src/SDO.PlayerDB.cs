/*
 * Declares the data carried by messages to and from the player DB server: requests the client
 * sends, the matching responses, notifications the server pushes, and the enums and records they
 * share. The classes hold only public fields and no logic. Every list field starts as an empty
 * list and every string as string.Empty, so a new message holds no null in those fields until one
 * is overwritten. Only replies and notifications have ids in MSGID_PLAYERDBSERVER, which
 * MsgIdTable casts to ushort to route an arrived message to its type.
 */
using System;
using System.Collections.Generic;

namespace SDO
{
    /// <summary>
    /// Ids run from 1001 to 1018 with no gaps, one per reply or notification type that MsgIdTable
    /// lists for this server. Renumbering a member changes which type an arrived message is matched
    /// to. Some members have bare names and others MSGID_-prefixed ones, and MsgIdTable refers to
    /// each by its exact name.
    /// </summary>
    public enum MSGID_PLAYERDBSERVER
    {
        PDBItemUpdateNoti = 1001,
        PDBItemUnitUpdateNoti = 1002,
        PDBUpdateAvatarResp = 1003,
        PDBUseItemNoti = 1004,
        PDBSaleItemResp = 1005,
        PDBItemDeleteNoti = 1006,
        MSGID_PDBLevelUpItemResp = 1007,
        MSGID_PDBRankUpItemResp = 1008,
        MSGID_PLAYERDBSERVER_BUY_ASSET_RESP = 1009,
        MSGID_PLAYERDBSERVER_AVATARGAINUPDATENOTI = 1010,
        MSGID_PLAYERDBSERVER_GETSALELIST_RESP = 1011,
        MSGID_PLAYERDBSERVER_BUYSALELIST_RESP = 1012,
        MSGID_PLAYERDBSERVER_REFRESHSALELIST_RESP = 1013,
        MSGID_PLAYERDBSERVER_MALLUPDATE_NOTI = 1014,
        MSGID_PLAYERDBSERVER_UPDATEFAVOUR_RESP = 1015,
        MSGID_PLAYERDBSERVER_EXPERINFO_NOTI = 1016,
        MSGID_PLAYERDBSERVER_ASKFOR_NOTI = 1017,
        MSGID_PLAYERDBSERVER_ANSWERASKFOR_NOTI = 1018,
    }

    public class PDBAddCartReq
    {
        public long nRoleID;
        public int nItemID;
        public int nQuantity;
    }

    public class PDBAddCartResp
    {
        /// <summary>
        /// nErrorCode is the first field of every response class here; the server sets its values,
        /// and nothing in this file reads them.
        /// </summary>
        public int nErrorCode;
    }

    public class PDBAdvanceItemReq
    {
        public long nRoleID;
        public long nItemInsID;
    }

    public class PDBAdvanceItemResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// Has no fields and is registered under id 1018, so a handler learns only that an answer
    /// arrived and gets none of its content.
    /// </summary>
    public class PDBAnswerAskForNoti
    {
    }

    public class PDBAnswerAskForReq
    {
        public long nAskerID;
        public Answer askForResult;
    }

    public class PDBAnswerAskForResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// Arrives under id 1017 with the asker's public info, the goods asked for and a message;
    /// szAskTransID has a field of the same name on PDBGiveReq.
    /// </summary>
    public class PDBAskForNoti
    {
        public RolePublicInfo stAskerPublicInfo;
        public List<ItemExtra> arrGoodsInfo = new List<ItemExtra>();
        public string szMsg = string.Empty;
        public string szAskTransID = string.Empty;
    }

    public class PDBAskForReq
    {
        public long nAskerID;
        public long nAskeeID;
        public string szMsg = string.Empty;
        public List<ItemExtra> arrGoodsInfo = new List<ItemExtra>();
    }

    public class PDBAskForResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// Has no fields, like PDBAnswerAskForNoti; id 1010 only signals a change, and in this file the
    /// gains are carried only by PDBGetAvatarGainResp.arrAvatarGain.
    /// </summary>
    public class PDBAvatarGainUpdateNoti
    {
    }

    public class PDBBuyAssetReq
    {
        public long nRoleID;
        /// <summary>
        /// assetType is a plain int here, not AssetType, so a currency goes in as a cast value:
        /// (int)AssetType.GCoin gives 3.
        /// </summary>
        public int assetType;
        public int nCount;
    }

    public class PDBBuyAssetResp
    {
        public int nErrorCode;
        public int assetType;
        public int nCount;
        public int nCriMul;
    }

    public class PDBBuyReq
    {
        public long nRoleID;
        /// <summary>
        /// Left unset, buyType is EnmBuyType_Buy, since that member is 0; EnmBuyType_Loan is 1.
        /// </summary>
        public BuyType buyType;
        public List<ItemExtra> arrGoodsInfo = new List<ItemExtra>();
    }

    public class PDBBuyResp
    {
        public int nErrorCode;
        public List<ItemUnit> arrItemUnit = new List<ItemUnit>();
    }

    public class PDBBuySaleListReq
    {
        public long nRoleID;
        /// <summary>
        /// MallType names no member 0, so a request built without setting mallType sends 0, a value
        /// that no MallType name covers; the same holds for the other sale list requests.
        /// </summary>
        public MallType mallType;
        public List<int> arrGoodsIndex = new List<int>();
    }

    public class PDBBuySaleListResp
    {
        public int nErrorCode;
        public List<GoodsPriceInfo> goodsList = new List<GoodsPriceInfo>();
    }

    public class PDBDecomItemReq
    {
        public long nRoleID;
        public long nItemInsID;
        public int nQuantity;
    }

    public class PDBDecomItemResp
    {
        public int nErrorCode;
    }

    public class PDBDeleteCartReq
    {
        public long nRoleID;
        public int nItemID;
    }

    public class PDBDeleteCartResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// Carries nResetTimes and the item list like PDBExperInfoResp, but has neither nErrorCode nor
    /// nTotalTimes.
    /// </summary>
    public class PDBExperInfoNoti
    {
        public int nResetTimes;
        public List<int> arrItemID = new List<int>();
    }

    public class PDBExperInfoReq
    {
        public long nRoleID;
    }

    public class PDBExperInfoResp
    {
        public int nErrorCode;
        public int nTotalTimes;
        public int nResetTimes;
        public List<int> arrItemID = new List<int>();
    }

    public class PDBGetAvatarGainReq
    {
        public long nRoleID;
    }

    public class PDBGetAvatarGainResp
    {
        public int nErrorCode;
        public List<AvatarGain> arrAvatarGain = new List<AvatarGain>();
    }

    public class PDBGetCartReq
    {
        public long nRoleID;
    }

    public class PDBGetCartResp
    {
        public int nErrorCode;
        public List<ItemExtra> arrItemExtra = new List<ItemExtra>();
    }

    public class PDBGetFavourReq
    {
        public long nRoleID;
    }

    public class PDBGetFavourResp
    {
        public int nErrorCode;
        public List<int> arrItemID = new List<int>();
    }

    public class PDBGetItemInfoReq
    {
        public long nRoleID;
        /// <summary>
        /// Item instance ids are ulong here and in ItemUnit, ItemExtra and OperateItemInfo, but
        /// long in requests such as PDBAdvanceItemReq and PDBRankUpItemReq, so moving an id between
        /// the two takes an explicit cast.
        /// </summary>
        public List<ulong> arrItemInsID = new List<ulong>();
    }

    /// <summary>
    /// Holds only nErrorCode; no item data travels in this class.
    /// </summary>
    public class PDBGetItemInfoResp
    {
        public int nErrorCode;
    }

    public class PDBGetItemListReq
    {
        public long nRoleID;
    }

    public class PDBGetItemListResp
    {
        public int nErrorCode;
        public int nCapLimit;
        public List<ItemUnit> arrItemUnit = new List<ItemUnit>();
        public List<bool> arrHasBuyBag = new List<bool>();
    }

    public class PDBGetMallActInfoReq
    {
        public long nRoleID;
    }

    public class PDBGetMallActInfoResp
    {
        public int nErrorCode;
        public List<ActGoodsInfo> arrGoodsList = new List<ActGoodsInfo>();
    }

    public class PDBGetRoleAssetReq
    {
        public long nRoleID;
        public List<AssetType> arrAssetType = new List<AssetType>();
    }

    public class PDBGetRoleAssetResp
    {
        public int nErrorCode;
        public List<int> arrAsset = new List<int>();
        /// <summary>
        /// The currency of each value of arrAsset, by index; when empty, arrAsset follows the
        /// request's arrAssetType.
        /// </summary>
        public List<AssetType> arrAssetType = new List<AssetType>();
    }

    /// <summary>
    /// Asks the records of the roles in arrRoleID (none: the role logged in) for the scopes of
    /// nRoleType, a mask of RoleInfoScope values.
    /// </summary>
    public class PDBGetRoleInfoReq
    {
        public int nRoleType;
        public List<long> arrRoleID = new List<long>();
    }

    /// <summary>
    /// The roles' records; the lists run by index in step, each filled for the scopes asked.
    /// </summary>
    public class PDBGetRoleInfoResp
    {
        public int nErrorCode;
        public List<RolePrivateInfo> arrRolePrivateInfo = new List<RolePrivateInfo>();
        public List<RolePublicInfo> arrRolePublicInfo = new List<RolePublicInfo>();
        public List<AvatarInfo> arrAvatarInfo = new List<AvatarInfo>();
        public List<RoleSkillInfo> arrRoleSkillInfo = new List<RoleSkillInfo>();
        public List<RoleAttrInfo> arrRoleAttrInfo = new List<RoleAttrInfo>();
    }

    public class PDBGetRoleRankInfoReq
    {
        public RankType rankType;
        public List<long> arrRoleID = new List<long>();
    }

    public class PDBGetRoleRankInfoResp
    {
        public int nErrorCode;
        public List<RoleGeneralInfo> arrRoleGeneralInfo = new List<RoleGeneralInfo>();
        public List<uint> arrValue = new List<uint>();
    }

    public class PDBGetSaleListReq
    {
        public long nRoleID;
        public MallType mallType;
    }

    /// <summary>
    /// Has the same fields in the same order as PDBRefreshSaleListResp; the two arrive under ids
    /// 1011 and 1013.
    /// </summary>
    public class PDBGetSaleListResp
    {
        public int nErrorCode;
        public List<GoodsPriceInfo> goodsList = new List<GoodsPriceInfo>();
        public int nRefreshTimes;
        public int nRefreshCost;
        public int nMaxTimes;
    }

    public class PDBGetSuitPrizeInfoReq
    {
        public long nRoleID;
    }

    public class PDBGetSuitPrizeInfoResp
    {
        public int nErrorCode;
        public List<int> arrSuitID1 = new List<int>();
        public List<int> arrSuitID2 = new List<int>();
        public List<int> arrSuitID3 = new List<int>();
        public List<int> arrSuitID4 = new List<int>();
    }

    /// <summary>
    /// giveType defaults to EnmGiveType_Buy, 0, and szAskTransID to an empty string when not set.
    /// </summary>
    public class PDBGiveReq
    {
        public long nGiverID;
        public long nGiveeID;
        public GiveType giveType;
        public string szMsg = string.Empty;
        public List<ItemExtra> arrGoodsInfo = new List<ItemExtra>();
        public string szAskTransID = string.Empty;
    }

    public class PDBGiveResp
    {
        public int nErrorCode;
    }

    public class PDBGradeAvatarReq
    {
        public long nRoleID;
        public AvatarInfo stAvatarInfo;
        public int nID;
        public bool bCheck;
        public SourceChannel source;
    }

    /// <summary>
    /// Returns avatar and skill state together with score lists: arrBaseLabel, arrBaseScore and
    /// arrGradeScore are plain ints, while each arrScore entry ties a score and label to a
    /// StageCondition.
    /// </summary>
    public class PDBGradeAvatarResp
    {
        public int nErrorCode;
        public AvatarInfo stAvatarInfo;
        public RoleSkillInfo stRoleSkillInfo;
        public int nLabelScore;
        public List<int> arrBaseLabel = new List<int>();
        public List<int> arrBaseScore = new List<int>();
        public List<int> arrGradeScore = new List<int>();
        public List<StageAvatarScore> arrScore = new List<StageAvatarScore>();
    }

    /// <summary>
    /// Holds the same three ItemUnit lists as PDBItemUpdateNoti, declared with the deleted list
    /// first; the two arrive under ids 1006 and 1001.
    /// </summary>
    public class PDBItemDeleteNoti
    {
        public SourceChannel source;
        public List<ItemUnit> arrDeletedItemUnit = new List<ItemUnit>();
        public List<ItemUnit> arrUpdatedItemUnit = new List<ItemUnit>();
        public List<ItemUnit> arrAddedItemUnit = new List<ItemUnit>();
    }

    /// <summary>
    /// One list with no SourceChannel, unlike the notifications on either side of it; it arrives
    /// under id 1002.
    /// </summary>
    public class PDBItemUnitUpdateNoti
    {
        public List<ItemUnit> arrItemUnit = new List<ItemUnit>();
    }

    public class PDBItemUpdateNoti
    {
        public SourceChannel source;
        public List<ItemUnit> arrAddedItemUnit = new List<ItemUnit>();
        public List<ItemUnit> arrUpdatedItemUnit = new List<ItemUnit>();
        public List<ItemUnit> arrDeletedItemUnit = new List<ItemUnit>();
    }

    public class PDBLevelUpItemReq
    {
        public long nRoleID;
        public long nItemInsID;
        public int nNewLevel;
    }

    public class PDBLevelUpItemResp
    {
        public int nErrorCode;
        /// <summary>
        /// The response carries nNewLevel too, so a handler has the level without looking back at
        /// its request.
        /// </summary>
        public int nNewLevel;
    }

    public class PDBMallUpdateNoti
    {
        public MallType mallType;
        /// <summary>
        /// Names the mall that changed and its refresh count; it arrives under id 1014, and
        /// nRefreshTimes matches the field of that name in the sale list responses.
        /// </summary>
        public int nRefreshTimes;
    }

    public class PDBRankUpItemReq
    {
        public long nRoleID;
        public long nItemInsID;
    }

    public class PDBRankUpItemResp
    {
        public int nErrorCode;
        /// <summary>
        /// The reply names the item by nItemInsID as long, the same type its request uses.
        /// </summary>
        public long nItemInsID;
        public int nNewRank;
    }

    public class PDBReceivePrizeReq
    {
        public long nRoleID;
        public int prizeID;
        public int prizeType;
    }

    public class PDBReceivePrizeResp
    {
        public int nErrorCode;
        /// <summary>
        /// prizeID and prizeType from the request come back unchanged in name and type in the
        /// response.
        /// </summary>
        public int prizeID;
        public int prizeType;
    }

    public class PDBSaleItemReq
    {
        public long nRoleID;
        public List<ItemExtra> arrItemExtra = new List<ItemExtra>();
    }

    public class PDBSaleItemResp
    {
        public int nErrorCode;
    }

    public class PDBSynthItemReq
    {
        public long nRoleID;
        public int nItemID;
    }

    public class PDBSynthItemResp
    {
        public int nErrorCode;
    }

    public class PDBUpdateAvatarReq
    {
        public long nRoleID;
        public AvatarInfo stAvatarInfo;
    }

    public class PDBUpdateAvatarResp
    {
        public int nErrorCode;
    }

    public class PDBUpdateFavourReq
    {
        public long nRoleID;
        /// <summary>
        /// Left unset, manageType is ManageType_Add, 0; ManageType_Remove is 1.
        /// </summary>
        public ManageType manageType;
        public List<int> arrItemID = new List<int>();
    }

    public class PDBUpdateFavourResp
    {
        public int nErrorCode;
    }

    public class PDBUpdateRolePersonReq
    {
        public long nRoleID;
        public int nRolePersonType;
        public string szRoleName = string.Empty;
        public int nNameRGB;
        public string szWord = string.Empty;
        public string szQQ = string.Empty;
        public long nTel;
    }

    public class PDBUpdateRolePersonResp
    {
        public int nErrorCode;
    }

    public class PDBUpdateTitleReq
    {
        public long nRoleID;
        public ulong nItemInsID;
    }

    public class PDBUpdateTitleResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// Saves the role's guide step and one-time marks.
    /// </summary>
    public class PDBUpdateGuideReq
    {
        public long nRoleID;
        public GuideStage guideStage;
        /// <summary>
        /// Holds the same kind of marks as RolePrivateInfo.arrDataFlag and starts as an empty list.
        /// </summary>
        public List<int> arrDataFlag = new List<int>();
    }

    public class PDBUpdateGuideResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// Counts a tap on a tracked button (or item) for the server's statistics.
    /// </summary>
    public class PDBButtonClickReq
    {
        public long nRoleID;
        public int nButtonID;
    }

    public class PDBButtonClickResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// Has no fields and arrives under id 1004; in this file the items produced by use come back
    /// only in PDBUseItemResp.arrAddedItemBase.
    /// </summary>
    public class PDBUseItemNoti
    {
    }

    public class PDBUseItemReq
    {
        public long nRoleID;
        public long nTargetID;
        public int nOption1;
        public int nOption2;
        /// <summary>
        /// Each entry names an item by template id, instance id and count, plus an OperateItemType.
        /// </summary>
        public List<OperateItemInfo> arrOperateItemInfo = new List<OperateItemInfo>();
    }

    public class PDBUseItemResp
    {
        public int nErrorCode;
        public List<ItemBase> arrAddedItemBase = new List<ItemBase>();
    }

    public class PDBRefreshSaleListReq
    {
        public long nRoleID;
        public MallType mallType;
    }

    public class PDBRefreshSaleListResp
    {
        public int nErrorCode;
        public List<GoodsPriceInfo> goodsList = new List<GoodsPriceInfo>();
        public int nRefreshTimes;
        public int nRefreshCost;
        public int nMaxTimes;
    }

    /// <summary>
    /// Starts at ActGoodsType_None, 0, so an unset ActGoodsInfo.actType reads as None rather than
    /// as an unnamed number.
    /// </summary>
    public enum ActGoodsType
    {
        ActGoodsType_None = 0,
        ActGoodsType_Buy = 1,
        ActGoodsType_Sale = 2,
        ActGoodsType_Timing = 3,
    }

    /// <summary>
    /// A currency of the role. Several files name the same currency differently.
    /// </summary>
    public enum AssetType
    {
        /// <summary>
        /// An alias takes the value of the member it names, so AssetType.Rose, GIFT_GOLD_COIN_COUNT
        /// and Asset_Crystal are all 15 and compare equal. When one value has several names,
        /// Enum.ToString and Enum.GetName may return any one of them, so string compares and logs
        /// must not rely on which name appears. No member is 0, so default(AssetType) prints as the
        /// number 0.
        /// </summary>
        ASSET_MONEY = 1,
        AssetMoney = ASSET_MONEY,
        AT_YuanBao = ASSET_MONEY,
        AssetType_Gemstone = ASSET_MONEY,
        kDiamond = ASSET_MONEY,
        GJewel = ASSET_MONEY,
        AssetBindMoney = 2,
        ASSET_GAMECOIN = 3,
        ASSET_GCOIN = ASSET_GAMECOIN,
        Asset_GCoin = ASSET_GAMECOIN,
        AssetType_GCoin = ASSET_GAMECOIN,
        AssetType_Gcion = ASSET_GAMECOIN,
        GCoin = ASSET_GAMECOIN,
        AT_Coin = ASSET_GAMECOIN,
        ASSET_SCORE = 4,
        AssetType_Score = ASSET_SCORE,
        AT_Score = ASSET_SCORE,
        ASSET_STAMINA = 5,
        AssetType_Stamina = ASSET_STAMINA,
        ASSET_PHY = ASSET_STAMINA,
        ASSET_ENERGE = 6,
        AssetType_Energy = ASSET_ENERGE,
        ASSET_ACHIEVE = 7,
        ASSET_TYPE_ACHIEVEMENT = ASSET_ACHIEVE,
        SDO_ACHIEVEMENT = ASSET_ACHIEVE,
        ASSET_WEALTH = 8,
        GWealth = ASSET_WEALTH,
        ASSET_SOUL = 9,
        GSoul = ASSET_SOUL,
        ASSET_BAG_DECOM = ASSET_SOUL,
        ASSET_PREST = 10,
        AssetType_Gfruit = 11,
        HappyCoin = 12,
        GMusic = 13,
        Asset_Gold = 14,
        FUND_COIN_COUNT = Asset_Gold,
        StarCash = Asset_Gold,
        Asset_Crystal = 15,
        GIFT_GOLD_COIN_COUNT = Asset_Crystal,
        Rose = Asset_Crystal,
        /// <summary>
        /// Asset_Arena, 16, is the highest value; every value from 1 to 16 has at least one name.
        /// </summary>
        Asset_Arena = 16,
    }

    public enum BuyType
    {
        EnmBuyType_Buy = 0,
        EnmBuyType_Loan = 1,
    }

    /// <summary>
    /// Declares no members, and neither does SkillRarity, so values of both are raw numbers cast
    /// from int, and ToString prints them as digits.
    /// </summary>
    public enum GameSkillID
    {
    }

    public enum SkillRarity
    {
    }

    /// <summary>
    /// Only 1 is named, so a new OperateItemInfo holds 0 in operateItemType until it is set.
    /// </summary>
    public enum OperateItemType
    {
        OIT_ITEM_UNIT = 1,
    }

    public enum GiveType
    {
        EnmGiveType_Buy = 0,
        EnmGiveType_Reward = 1,
    }

    /// <summary>
    /// Most malls have an underscored name and a joined name for one value, for example MALL_GUILD
    /// and MALLGUILD, both 6; MALL_ACHIEVE, 7, has only one name.
    /// </summary>
    public enum MallType
    {
        MALL_COMMON = 1,
        MALLNORMAL = MALL_COMMON,
        MALL_WELFARE = 2,
        MALLWELFARE = MALL_WELFARE,
        MALL_PREST = 3,
        MALLPREST = MALL_PREST,
        MALL_BLACK = 4,
        MALLBLACK = MALL_BLACK,
        MALL_AVATAR = 5,
        MALLAVATAR = MALL_AVATAR,
        MALL_GUILD = 6,
        MALLGUILD = MALL_GUILD,
        MALL_ACHIEVE = 7,
    }

    public enum ManageType
    {
        ManageType_Add = 0,
        ManageType_Remove = 1,
    }

    /// <summary>
    /// Describes one item's activity offer: its kind, its price lines, the current and limit buy
    /// counts, a discount rate and start and end times as ints.
    /// </summary>
    public class ActGoodsInfo
    {
        public ActGoodsType actType;
        public List<GoodsPriceInfo> arrGoodsPriceInfo = new List<GoodsPriceInfo>();
        public int nBuySaleCur;
        public int nBuySaleLimit;
        public int nDiscountrate;
        public int nEndTime;
        public int nItemID;
        public int nStartTime;
    }

    public class AvatarGain
    {
        public int nItemID;
        public int nScore;
    }

    /// <summary>
    /// Keeps one price per currency in separate int fields (money, game coin, prest, score, soul)
    /// beside the requirement fields; only nQuantity is uint.
    /// </summary>
    public class GoodsPriceInfo
    {
        public int nAchieve;
        public int nBestRank;
        public int nGameCoinPrice;
        public int nGuildLevel;
        public int nGuilDWealth;
        public int nItemID;
        public int nLimit;
        public int nMoneyPrice;
        public int nPrestPrice;
        public uint nQuantity;
        public int nReqLevel;
        public int nReset;
        public int nScorePrice;
        public int nSoulPrice;
        public int nTotalWealth;
    }

    /// <summary>
    /// Names an item by template id and instance id with a count; it is the goods entry of asks,
    /// gives, the cart and sales.
    /// </summary>
    public class ItemExtra
    {
        public int nItemID;
        public ulong nItemInsID;
        public uint nQuantity;
    }

    /// <summary>
    /// One owned item stack as the server reports it; the item notifications and PDBGetItemListResp
    /// all carry lists of these.
    /// </summary>
    public class ItemUnit
    {
        public long nBindID;
        public int nItemID;
        public ulong nItemInsID;
        public int nItemState;
        public int nLevel;
        public int nMaxRank;
        public uint nOwnTick;
        public uint nQuantity;
        public int nRank;
        public uint rarity;
        public AttrInfo stItemAttr;
    }

    public class OperateItemInfo
    {
        public int nItemID;
        public ulong nItemInsID;
        public uint nQuantity;
        public OperateItemType operateItemType;
    }

    public class RolePrivateInfo
    {
        /// <summary>
        /// The last step of the new player guide reached.
        /// </summary>
        public GuideStage guideStage;
        /// <summary>
        /// How the role chose to start: 0 as a new player, 1 as an experienced one.
        /// </summary>
        public int nFreshType;
        /// <summary>
        /// The one-time marks set on the role (GameDataFlag values).
        /// </summary>
        public List<int> arrDataFlag = new List<int>();
        public uint nZoneID;
        public int nChannelID;
        public int nStamina;
        public long nTel;
        public string szQQ = string.Empty;
        public string szWords = string.Empty;
        public int nBestRank;
        /// <summary>
        /// What the role has bought today of each kind, against the daily limits.
        /// </summary>
        public uint nTodayStaminaCnt;
        public uint nTodayGCoinCnt;
        public uint nTodayFruitCnt;
        public uint nTodayStoneCnt;
        public uint nTodayStone2Cnt;
    }

    public class RoleSkillInfo
    {
        public List<SkillInfo> arrSkillInfo = new List<SkillInfo>();
    }

    /// <summary>
    /// Ties one score and label to the StageCondition it was counted under.
    /// </summary>
    public class StageAvatarScore
    {
        public StageCondition condition;
        public int nLabel;
        public int nScore;
    }

    public class SkillInfo
    {
        /// <summary>
        /// skillID and rarity use enums with no members, so both hold bare numbers.
        /// </summary>
        public GameSkillID skillID;
        public uint nLevel;
        public int nRandom;
        public SkillRarity rarity;
    }

    /// <summary>
    /// Values 1 to 8 pair each condition with an Ex form; 0 has no name, so an unset
    /// StageAvatarScore.condition reads as 0.
    /// </summary>
    public enum StageCondition
    {
        Label = 1,
        NoLabel = 2,
        LabelEx = 3,
        NoLabelEx = 4,
        SpecialAvatar = 5,
        SpecialAvatarEx = 6,
        SpecialAvatarNo = 7,
        SpecialAvatarNoEx = 8,
    }
}
