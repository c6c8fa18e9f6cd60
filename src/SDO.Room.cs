using System.Collections.Generic;

namespace SDO
{
    /// <summary>
    /// A player of the room says it is ready; the room answers everyone with GASReadyNoti.
    /// </summary>
    public class GASReadyReq
    {
        public long nRoleID;
    }

    public class GASReadyResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// A ready player takes it back; the room answers everyone with GASCancelReadyNoti.
    /// </summary>
    public class GASCancelReadyReq
    {
        public long nRoleID;
    }

    public class GASCancelReadyResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// The host starts the match; the room answers everyone with GASStartLoadingNoti.
    /// </summary>
    public class GASStartGameReq
    {
        public long nRoleID;
    }

    public class GASStartGameResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// A player of a team room goes to a team; the room answers with GASTeamUpdatedNoti.
    /// </summary>
    public class GASSetTeamReq
    {
        public long nRoleID;
        public Team team;
    }

    public class GASSetTeamResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// A role of the room becomes a player or an observer; the room answers with
    /// GASUpdateGameMeansNoti.
    /// </summary>
    public class GASUpdateGameMeansReq
    {
        public long nRoleID;
        public long nDestRole;
        public GameMeans gameMeans;
    }

    public class GASUpdateGameMeansResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// The host renames the room or changes its password; the room answers with
    /// GASSetRoomBaseInfoNoti.
    /// </summary>
    public class GASSetRoomBaseInfoReq
    {
        public long nRoleID;
        public string szRoomName = string.Empty;
        public string szPassword = string.Empty;
    }

    public class GASSetRoomBaseInfoResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// The answer of one of the couple when the wedding room asks whether they marry
    /// (GASAskMarryNoti).
    /// </summary>
    public class GASAnswerMarryReq
    {
        public long nRoleID;
        public Answer answer;
    }

    public class GASAnswerMarryResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// The local player uses an action card of its bag on a target role (0: none); the room
    /// answers everyone with GASUseRoomItemNoti.
    /// </summary>
    public class GASUseRoomItemReq
    {
        public long nRoleID;
        public long nTargetID;
        public int nItemID;
    }

    public class GASUseRoomItemResp
    {
        public int nErrorCode;
    }

    /// <summary>
    /// A role of the room used an action card (an ActionCardReader item) on a target role, or on
    /// itself: the card's effect plays on the target, who stands still until it ends.
    /// </summary>
    public class GASUseRoomItemNoti
    {
        public long nRoleID;
        public long nTargetID;
        public int nItemID;
    }
}
