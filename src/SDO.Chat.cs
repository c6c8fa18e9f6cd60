/*
 * Defines the chat server's message ids and the request, response and notification classes for
 * chat, mail and stamina exchange. None of these types does any work; each one is filled by the
 * code that sends or receives it. Lists start as empty lists and strings start as empty strings,
 * so neither is null on a new instance. Nested objects such as a mail entry, a mail detail or a
 * stamina record start as null.
 */
using System;
using System.Collections.Generic;

namespace SDO
{
    /// <summary>
    /// The ids run from 6001 to 6009 with no gaps and cover only responses and notifications. The
    /// request classes have no id here, and no code links an id to its class.
    /// </summary>
    public enum MSGID_CHATSERVER
    {
        MSGID_CHS_CHAT_NOTI = 6001,
        MSGID_CHS_GETMAILLIST_RESP = 6002,
        MSGID_CHS_MAIL_NOTI = 6003,
        MSGID_CHS_GETMAILDETAIL_RESP = 6004,
        MSGID_CHS_RECEIVEMAIL_RESP = 6005,
        MSGID_CHS_GETSTAMINARECORD_RESP = 6006,
        MSGID_CHS_STAMINARECORD_NOTI = 6007,
        MSGID_CHS_SENDSTAMINA_RESP = 6008,
        MSGID_CHS_RECEIVESTAMINA_RESP = 6009,
    }

    public class CHSChatNoti
    {
        public long roleID;
        public ChatType multiType;
        /// <summary>
        /// Holds a single target role, unlike CHSCenterMultiCastChatReq, which carries a list of
        /// targets.
        /// </summary>
        public long destRoleID;
        public string content = string.Empty;
    }

    public class MailInfo
    {
        public long nMailID;
        public string szTitle = string.Empty;
        public string szSendTime = string.Empty;
        public bool bRead;
        public bool bSystem;
    }

    public class CHSGetMailListReq
    {
        public long roleID;
    }

    public class CHSGetMailListResp
    {
        public int nErrorCode;
        public List<MailInfo> arrMailInfo = new List<MailInfo>();
    }

    public class CHSMailNoti
    {
        public MailInfo stMailInfo;
    }

    public class CHSGetMailDetailReq
    {
        public long roleID;
        public long nMailID;
    }

    public class CHSGetMailDetailResp
    {
        public int nErrorCode;
        public MailDetail stMailDetail;
    }

    public class CHSReceiveMailReq
    {
        public long roleID;
        public long nMailID;
    }

    public class CHSReceiveMailResp
    {
        public int nErrorCode;
    }

    public class StaminaRecord
    {
        public long nRoleID;
        public int nStamina;
        public bool bGot;
        public bool bRebated;
    }

    public class CHSGetStaminaRecordReq
    {
        public long roleID;
    }

    public class CHSGetStaminaRecordResp
    {
        public int nErrorCode;
        public List<StaminaRecord> arrStaminaRecord = new List<StaminaRecord>();
    }

    public class CHSStaminaRecordNoti
    {
        public StaminaRecord stStaminaRecord;
    }

    public class CHSSendStaminaReq
    {
        public long roleID;
        public long destRoleID;
    }

    public class CHSSendStaminaResp
    {
        public int nErrorCode;
    }

    public class CHSReceiveStaminaReq
    {
        public long roleID;
        public long srcRoleID;
    }

    public class CHSReceiveStaminaResp
    {
        public int nErrorCode;
    }
}
