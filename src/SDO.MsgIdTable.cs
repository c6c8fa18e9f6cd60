/*
 * Maps the runtime type of each incoming reply or notification class to the numeric message id its
 * server uses, so a caller holding only a Type can find the id under which handlers are keyed. The
 * table is built once by the static initializer from the MSGID_* enums of the player DB, relation,
 * task, activity, control and chat servers, each value cast to ushort. It is never written
 * afterwards, and TryGetId is the only way to read it. Only reply and notification types appear;
 * the red bag entry takes both its type and its enum from RALSAVO, not SDO.
 */
using System;
using System.Collections.Generic;

namespace SDO
{
    /// <summary>
    /// Ties each reply and notification type to its MSGID_* value. NetworkManager hands a message
    /// that comes back to the handlers registered for this id.
    /// </summary>
    public static class MsgIdTable
    {
        /// <summary>
        /// Keys are exact runtime types: a subclass of a listed type is not found, because
        /// Dictionary compares Type objects by equality and walks no hierarchy. The collection
        /// initializer calls Add for each pair, so listing a type twice throws while the class
        /// initializes, and every later use of MsgIdTable then fails with
        /// TypeInitializationException. Each cast of an enum member to ushort is a constant
        /// expression, so a value outside 0 to 65535 is rejected at compile time instead of
        /// wrapping; the player DB ids, 1001 to 1018, fit.
        /// </summary>
        static readonly Dictionary<Type, ushort> s_Ids = new Dictionary<Type, ushort>
        {
            { typeof(PDBItemUpdateNoti), (ushort)MSGID_PLAYERDBSERVER.PDBItemUpdateNoti },
            { typeof(PDBItemUnitUpdateNoti), (ushort)MSGID_PLAYERDBSERVER.PDBItemUnitUpdateNoti },
            { typeof(PDBUpdateAvatarResp), (ushort)MSGID_PLAYERDBSERVER.PDBUpdateAvatarResp },
            { typeof(PDBUseItemNoti), (ushort)MSGID_PLAYERDBSERVER.PDBUseItemNoti },
            { typeof(PDBSaleItemResp), (ushort)MSGID_PLAYERDBSERVER.PDBSaleItemResp },
            { typeof(PDBItemDeleteNoti), (ushort)MSGID_PLAYERDBSERVER.PDBItemDeleteNoti },
            { typeof(PDBLevelUpItemResp), (ushort)MSGID_PLAYERDBSERVER.MSGID_PDBLevelUpItemResp },
            { typeof(PDBRankUpItemResp), (ushort)MSGID_PLAYERDBSERVER.MSGID_PDBRankUpItemResp },
            { typeof(PDBBuyAssetResp), (ushort)MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_BUY_ASSET_RESP },
            { typeof(PDBAvatarGainUpdateNoti), (ushort)MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_AVATARGAINUPDATENOTI },
            { typeof(PDBGetSaleListResp), (ushort)MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_GETSALELIST_RESP },
            { typeof(PDBBuySaleListResp), (ushort)MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_BUYSALELIST_RESP },
            { typeof(PDBRefreshSaleListResp), (ushort)MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_REFRESHSALELIST_RESP },
            { typeof(PDBMallUpdateNoti), (ushort)MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_MALLUPDATE_NOTI },
            { typeof(PDBUpdateFavourResp), (ushort)MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_UPDATEFAVOUR_RESP },
            { typeof(PDBExperInfoNoti), (ushort)MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_EXPERINFO_NOTI },
            { typeof(PDBAskForNoti), (ushort)MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_ASKFOR_NOTI },
            { typeof(PDBAnswerAskForNoti), (ushort)MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_ANSWERASKFOR_NOTI },
            { typeof(RALSAVO.PDBSendRedBagNoti), (ushort)RALSAVO.MSGID_PLAYERDBSERVER.MSGID_PLAYERDBSERVER_REDBAGNOTI },
            { typeof(RLSBeKickedOutNoti), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_BEKICKEDOUT_NOTI },
            { typeof(RLSGetGuildMemberInfoListResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_GETGUILDMEMBERINFOLIST_RESP },
            { typeof(RLSGuildMemberUpdatedNoti), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_GUILDMEMBERUPDATED_NOTI },
            { typeof(RLSGuildInfoUpdatedNoti), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_GUILDINFOUPDATED_NOTI },
            { typeof(RLSSetDeclarationResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_SETDECLARATION_RESP },
            { typeof(RLSExitGuildResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_EXITGUILD_RESP },
            { typeof(RLSDonateResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_DONATE_RESP },
            { typeof(RLSGetGuildEventResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_GETGUILDEVENT_RESP },
            { typeof(RLSGetApplyListResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_GETAPPLYLIST_RESP },
            { typeof(RLSHandleJoinResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_HANDLEJOIN_RESP },
            { typeof(RLSGuildApplyNoti), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_GUILDAPPLY_NOTI },
            { typeof(RLSGetPostListResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_GETPOSTLIST_RESP },
            { typeof(RLSSetPostPowerResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_SETPOSTPOWER_RESP },
            { typeof(RLSSetPostNameNoti), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_SETPOSTNAME_NOTI },
            { typeof(RLSSetGuildJoinTypeResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_SETGUILDJOINTYPE_RESP },
            { typeof(RLSSetGuildMedalResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_SETGUILDMEDAL_RESP },
            { typeof(RLSGetGuildMedalListResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_GETGUILDMEDALLIST_RESP },
            { typeof(RLSSetGuildNameNoti), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_SETGUILDNAME_NOTI },
            { typeof(RLSGuildItemUpdateNoti), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_GUILDITEMUPDATE_NOTI },
            { typeof(RLSJoinGuildNoti), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_JOINGUILD_NOTI },
            { typeof(RLSDisbandGuildNoti), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_DISBANDGUILD_NOTI },
            { typeof(RLSGardenInfoNoti), (ushort)MSGID_RELATIONSERVER.RLSGARDENINFONOTI_ID },
            { typeof(RLSGetWeddingActInfoResp), (ushort)MSGID_RELATIONSERVER.GETWEDDINGACTINFO_RESP },
            { typeof(RLSGetRelationListResp), (ushort)MSGID_RELATIONSERVER.MSGID_RLS_GETRELATIONLIST_RESP },
            { typeof(TSKCompleteTaskNoti), (ushort)MSGID_TASKSERVER.MSGID_TSK_COMPLETE_TASK_NOTI },
            { typeof(TSKGetPrizeResp), (ushort)MSGID_TASKSERVER.MSGID_TSK_GET_PRIZE_RESP },
            { typeof(TSKPlayerActionResp), (ushort)MSGID_TASKSERVER.MSGID_TSK_PLAYER_ACTION_RESP },
            { typeof(ACSAchievementInfoNoti), (ushort)MSGID_ACTIVITYSERVER.MSGID_ACTIVITYSERVER_ACS_ACHIEVEMENT_INFO_NOTI },
            { typeof(ACSGetSpecialActInfoResp), (ushort)MSGID_ACTIVITYSERVER.ACSGetSpecialActInfoResp },
            { typeof(ACSGetActivityInfoNoti), (ushort)MSGID_ACTIVITYSERVER.ACSGetActivityReaLoadInfoNoti },
            { typeof(COSSwitchVoiceNoti), (ushort)MSGID_CONTROLSERVER.NOTI_SWITCHVOICE },
            { typeof(COSAnchorWorkNoti), (ushort)MSGID_CONTROLSERVER.NOTI_ANCHOR_WORK },
            { typeof(CHSChatNoti), (ushort)MSGID_CHATSERVER.MSGID_CHS_CHAT_NOTI },
            { typeof(CHSGetMailListResp), (ushort)MSGID_CHATSERVER.MSGID_CHS_GETMAILLIST_RESP },
            { typeof(CHSMailNoti), (ushort)MSGID_CHATSERVER.MSGID_CHS_MAIL_NOTI },
            { typeof(CHSGetMailDetailResp), (ushort)MSGID_CHATSERVER.MSGID_CHS_GETMAILDETAIL_RESP },
            { typeof(CHSReceiveMailResp), (ushort)MSGID_CHATSERVER.MSGID_CHS_RECEIVEMAIL_RESP },
            { typeof(CHSGetStaminaRecordResp), (ushort)MSGID_CHATSERVER.MSGID_CHS_GETSTAMINARECORD_RESP },
            { typeof(CHSStaminaRecordNoti), (ushort)MSGID_CHATSERVER.MSGID_CHS_STAMINARECORD_NOTI },
            { typeof(CHSSendStaminaResp), (ushort)MSGID_CHATSERVER.MSGID_CHS_SENDSTAMINA_RESP },
            { typeof(CHSReceiveStaminaResp), (ushort)MSGID_CHATSERVER.MSGID_CHS_RECEIVESTAMINA_RESP },
        };

        /// <summary>
        /// Returns true and the id when the exact type is listed; otherwise returns false with id
        /// set to 0, which Dictionary assigns to the out parameter on a miss. A null type makes
        /// Dictionary throw ArgumentNullException instead of returning false. Because the table is
        /// only read after static initialization, calls from several threads at once need no lock.
        /// </summary>
        public static bool TryGetId(Type type, out ushort id)
        {
            // Example: typeof(PDBSaleItemResp) yields true and 1005, the value of
            // MSGID_PLAYERDBSERVER.PDBSaleItemResp in SDO.PlayerDB.cs.
            return s_Ids.TryGetValue(type, out id);
        }
    }
}
