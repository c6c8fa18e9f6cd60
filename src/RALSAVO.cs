/*
 * Message shapes and enums for red bags: a send record, a catch record, and a detail with its
 * catchers. It also has the notification and request/response pairs for sending, catching, getting
 * a detail, and listing what a role sent or caught. The classes hold data only. List fields start
 * empty and string fields start as string.Empty, so a new message never has a null list or message
 * text.
 */
using System;
using System.Collections.Generic;

namespace RALSAVO
{
    /// <summary>
    /// Currencies a red bag can carry; numbered as in SDO.AssetType.
    /// </summary>
    public enum AssetType
    {
        /// <summary>
        /// Only 3 and 4 are defined, so a new message whose assetType is left at 0 names no member.
        /// </summary>
        ASSETTYPE_COIN = 3,
        ASSETTYPE_TICKET = 4,
    }

    public enum MSGID_PLAYERDBSERVER
    {
        /// <summary>
        /// Only the notification has a message id in this enum.
        /// </summary>
        MSGID_PLAYERDBSERVER_REDBAGNOTI = 1101,
    }

    public enum RedBagType
    {
        /// <summary>
        /// SYSTEM is 0, so bagType in a new send record, catch record or request defaults to it.
        /// </summary>
        REDBAGTYPE_SYSTEM = 0,
        REDBAGTYPE_ROOM = 1,
        REDBAGTYPE_GUILD = 2,
    }

    public class RedBagSend
    {
        public int nBagID;
        public RedBagType bagType;
        public AssetType assetType;
        public int nAssetTotal;
        public int nCountTotal;
        public int nCountCatch;
        public int nRandom;
        public int nSendTime;
    }

    public class RedBagCatch
    {
        public long nSenderID;
        public int nBagID;
        public RedBagType bagType;
        public AssetType assetType;
        public int nAsset;
        public int nRandom;
        public int nCatchTime;
    }

    /// <summary>
    /// One role that caught part of a bag.
    /// </summary>
    public class RedBagCatcher
    {
        /// <summary>
        /// Uses the SDO role record shared with the activity messages; it starts null.
        /// </summary>
        public SDO.RolePublicInfo roleInfo;
        public AssetType assetType;
        public int nAsset;
        public int nCatchTime;
        public int nBest;
    }

    public class RedBagDetail
    {
        public RedBagSend stRedBagSend;
        public SDO.RolePublicInfo stSenderInfo;
        public string szMessage = string.Empty;
        /// <summary>
        /// Starts as an empty list, so a detail with no catchers can still be looped over.
        /// </summary>
        public List<RedBagCatcher> arrBagCatcher = new List<RedBagCatcher>();
    }

    public class PDBSendRedBagNoti
    {
        public RedBagDetail stRedBagDetail;
    }

    public class PDBSendRedBagReq
    {
        public long nRoleID;
        public int nBagID;
        public RedBagType bagType;
        public AssetType assetType;
        public int nAsset;
        public int nCount;
        /// <summary>
        /// An int rather than a bool, as nRandom is in the send and catch records.
        /// </summary>
        public int bRandom;
        public string szMessage = string.Empty;
    }

    public class PDBSendRedBagResp
    {
        public int nErrorCode;
    }

    public class PDBCatchRedBagReq
    {
        public long nRoleID;
        public int nBagID;
    }

    public class PDBCatchRedBagResp
    {
        public int nErrorCode;
        /// <summary>
        /// Starts null, unlike the lists, and is filled only when a response carries one.
        /// </summary>
        public RedBagDetail stRedBagInfo;
    }

    public class PDBGetRedBagDetailReq
    {
        public int nBagID;
    }

    public class PDBGetRedBagDetailResp
    {
        public int nErrorCode;
        public RedBagDetail stRedBagInfo;
    }

    public class PDBGetRedBagSendListReq
    {
        public long nRoleID;
    }

    public class PDBGetRedBagSendListResp
    {
        public int nErrorCode;
        public long nRoleID;
        public List<AssetType> arrAssetType = new List<AssetType>();
        public List<int> arrAssetValue = new List<int>();
        public List<RedBagSend> arrRedBagSend = new List<RedBagSend>();
    }

    public class PDBGetRedBagCatchListReq
    {
        public long nRoleID;
    }

    public class PDBGetRedBagCatchListResp
    {
        public int nErrorCode;
        public long nRoleID;
        public List<AssetType> arrAssetType = new List<AssetType>();
        public List<int> arrAssetValue = new List<int>();
        public int nBestCnt;
        public List<RedBagCatch> arrRedBagCatch = new List<RedBagCatch>();
    }
}
