/*
 * Turns rank-tab selections into server requests and sends each reply to the view supplied by
 * BaseProxy. getRankReq picks a coroutine from the tab, mode and rank type. Each coroutine builds
 * its request, waits for the reply, and calls a matching view method; paged replies first go
 * through the RASGet*Resp handlers, which show an error box on a non-zero code. Friend requests
 * send every friend ID plus the player's own ID, and self requests send only the player's own ID.
 */
using UnityEngine;
using System.Collections;
using SDO;
using System;
using System.Collections.Generic;
public class RankProxy : BaseProxy<IRankProxy>
{
    public static long lastID = 0;
    public enum RankTabIndex
    {
        Single = 1,
        All = 2,
        Friend = 3
    }

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Does nothing when CheckAndLoadPackage returns false; otherwise the panel is opened through
    /// an event rather than a direct call.
    /// </summary>
    public static void ShowRankPanel()
    {
        if (!PreLoadManager.instance.CheckAndLoadPackage(MultiExternalPackage.UI))
        {
            return;
        }
        Singleton<EventManager>.instance.DispatchEvent(Singleton<EventManager>.instance.showRankPanel);
    }

    /// <summary>
    /// On the Single tab, mode 2 asks only for the player's own entry, using a different request
    /// for lover, guild and role ranks; RankTypeNone and every other mode use the paged request.
    /// The Friend tab ignores mode and page. An index outside the three tabs does nothing.
    /// </summary>
    public void getRankReq(int mode, RankType type, int page,RankTabIndex index)
    {
        if (index == RankTabIndex.Single)
        {
            if (mode == 2)
            {
                if (type == RankType.RankTypeNone)
                {
                    StartCoroutine(getSingleRankReq(mode, type, page));
                }
                else if (type == RankType.RankTypeLover)
                {
                    StartCoroutine(getSelfLoverRankReq(type));
                }
                else if (type == RankType.RankTypeGuild)
                {
                    StartCoroutine(getSelfGuildRankReq(type));
                }
                else
                {
                    StartCoroutine(getSelfRoleRankReq(type));
                }
            }
            else
            {
                StartCoroutine(getSingleRankReq(mode, type, page));
            }
        }
        else if (index == RankTabIndex.All)
        {
            StartCoroutine(getAllRankReq(mode, type, page));
        }
        else if (index == RankTabIndex.Friend)
        {
            if (type == RankType.RankTypeLover)
            {
                StartCoroutine(getFriendLoverRankReq2(type));
            }
            else if (type == RankType.RankTypeGuild)
            {
                StartCoroutine(getFriendGuildRankReq2(type));
            }
            else
            {
                StartCoroutine(getFriendsRankReq2(type));
            }
        }
    }
    private IEnumerator getFriendsRankReq(int mode, RankType type, int page)
    {
        FriendVO[] friendList = FriendManager.instance.GetAllFriends();
        RASGetRankReq req = new RASGetRankReq();
        req.mode = mode;
        req.rankType = type;
        req.pageID = page;
        // The request's own list is filled, so the IDs added below travel with the request.
        List<Int64> list = req.optionArr;
        foreach (FriendVO vo in friendList)
        {
            list.Add(vo.friendShip.friendID);
        }
        // The player's ID is added after the friends, so an empty friend list still yields one ID.
        list.Add(RoleManager.instance.RoleId);
        WaitForResp<RASGetRankReq, RASGetRankResp> net = new WaitForResp<RASGetRankReq, RASGetRankResp>(req);
        yield return StartCoroutine(net);
        if (net.error == null)
        {
            RASGetRankResp(net.resp);
        }
    }

    private IEnumerator getSelfLoverRankReq(RankType type)
    {
        RLSGetLoverRankInfoReq req = new RLSGetLoverRankInfoReq();
        req.rankType = type;
        req.arrRoleID.Add(RoleManager.instance.RoleId);
        WaitForResp<RLSGetLoverRankInfoReq, RLSGetLoverRankInfoResp> net = new WaitForResp<RLSGetLoverRankInfoReq, RLSGetLoverRankInfoResp>(req);
        yield return StartCoroutine(net);
        if (net.error == null)
        {
            // Self and friend replies go straight to the view; their error codes are not checked
            // here.
            view.getSelfRankResp_Lover(type, net.resp);
        }
    }

    private IEnumerator getSelfGuildRankReq(RankType type)
    {
        RLSGetGuildRankInfoReq req = new RLSGetGuildRankInfoReq();
        req.rankType = type;
        req.arrRoleID.Add(RoleManager.instance.RoleId);
        WaitForResp<RLSGetGuildRankInfoReq, RLSGetGuildRankInfoResp> net = new WaitForResp<RLSGetGuildRankInfoReq, RLSGetGuildRankInfoResp>(req);
        yield return StartCoroutine(net);
        if (net.error == null)
        {
            view.getSelfRankResp_Guild(type, net.resp);
        }
    }

    private IEnumerator getSelfRoleRankReq(RankType type)
    {
        PDBGetRoleRankInfoReq req = new PDBGetRoleRankInfoReq();
        req.rankType = type;
        req.arrRoleID.Add(RoleManager.instance.RoleId);
        WaitForResp<PDBGetRoleRankInfoReq, PDBGetRoleRankInfoResp> net = new WaitForResp<PDBGetRoleRankInfoReq, PDBGetRoleRankInfoResp>(req);
        yield return StartCoroutine(net);
        if (net.error == null)
        {
            view.getSelfRankResp_Role(type, net.resp);
        }
    }

    private IEnumerator getFriendsRankReq2(RankType type)
    {
        FriendVO[] friendList = FriendManager.instance.GetAllFriends();
        PDBGetRoleRankInfoReq req = new PDBGetRoleRankInfoReq();
        req.rankType = type;
        foreach (FriendVO vo in friendList)
        {
            req.arrRoleID.Add(vo.friendShip.friendID);
        }
        req.arrRoleID.Add(RoleManager.instance.RoleId);
        WaitForResp<PDBGetRoleRankInfoReq, PDBGetRoleRankInfoResp> net = new WaitForResp<PDBGetRoleRankInfoReq, PDBGetRoleRankInfoResp>(req);
        yield return StartCoroutine(net);
        if (net.error == null)
        {
            view.getFriendRankResp_Role(type, net.resp);
        }
    }

    private IEnumerator getFriendLoverRankReq2(RankType type)
    {
        FriendVO[] friendList = FriendManager.instance.GetAllFriends();
        RLSGetLoverRankInfoReq req = new RLSGetLoverRankInfoReq();
        req.rankType = type;
        foreach (FriendVO vo in friendList)
        {
            req.arrRoleID.Add(vo.friendShip.friendID);
        }
        req.arrRoleID.Add(RoleManager.instance.RoleId);
        WaitForResp<RLSGetLoverRankInfoReq, RLSGetLoverRankInfoResp> net = new WaitForResp<RLSGetLoverRankInfoReq, RLSGetLoverRankInfoResp>(req);
        yield return StartCoroutine(net);
        if (net.error == null)
        {
            view.getFriendRankResp_Lover(type, net.resp);
        }
    }

    private IEnumerator getFriendGuildRankReq2(RankType type)
    {
        FriendVO[] friendList = FriendManager.instance.GetAllFriends();
        RLSGetGuildRankInfoReq req = new RLSGetGuildRankInfoReq();
        req.rankType = type;
        foreach (FriendVO vo in friendList)
        {
            req.arrRoleID.Add(vo.friendShip.friendID);
        }
        req.arrRoleID.Add(RoleManager.instance.RoleId);
        WaitForResp<RLSGetGuildRankInfoReq, RLSGetGuildRankInfoResp> net = new WaitForResp<RLSGetGuildRankInfoReq, RLSGetGuildRankInfoResp>(req);
        yield return StartCoroutine(net);
        if (net.error == null)
        {
            view.getFriendRankResp_Guild(type, net.resp);
        }
    }

    /// <summary>
    /// A transport error ends the coroutine with no message, while a server error is handled by
    /// RASGetRankResp.
    /// </summary>
    private IEnumerator getSingleRankReq(int mode, RankType type, int page)
    {
        WaitForResp<RASGetRankReq, RASGetRankResp> net = new WaitForResp<RASGetRankReq, RASGetRankResp>(new RASGetRankReq { mode = mode, rankType = type, pageID = page });
        yield return StartCoroutine(net);
        if (net.error == null)
        {
            RASGetRankResp(net.resp);
        }
    }

    /// <summary>
    /// A non-zero code shows the server's error text and the view is not updated.
    /// </summary>
    public void RASGetRankResp(RASGetRankResp resp)
    {
        if (resp.nErrorCode != 0)
        {
            MessageBoxManager.instance.ShowMessageBox(NetworkManager.instance.GetErrorMessage(resp.nErrorCode));
            return;
        }
        view.getRankResp(resp);
    }

    public IEnumerator getAllRankReq(int mode, RankType type, int page)
    {
        WaitForResp<RASGetAllRankReq, RASGetAllRankResp> net = new WaitForResp<RASGetAllRankReq, RASGetAllRankResp>(new RASGetAllRankReq { mode = mode, rankType = type, pageID = page });
        yield return StartCoroutine(net);
        if (net.error == null)
        {
            RASGetAllRankResp(net.resp);
        }
    }

    public void RASGetAllRankResp(RASGetAllRankResp resp)
    {
        if (resp.nErrorCode != 0)
        {
            MessageBoxManager.instance.ShowMessageBox(NetworkManager.instance.GetErrorMessage(resp.nErrorCode));
            return;
        }
        view.getRankAllResp(resp);
    }

    /// <summary>
    /// Menu positions map to rank types out of enum order, for example 1 gives AllConsume and 3
    /// gives Level. Index 0 is the overview, FighterScore, and any other index gives RankTypeNone.
    /// </summary>
    public RankType getRankTypeByMenuIndex(int index)
    {
        RankType type = RankType.RankTypeNone;
        switch (index)
        {
            case 0:
                type = RankType.RankType_FighterScore;
                break;
            case 3:
                type = RankType.RankTypeLevel;
                break;
            case 1:
                type = RankType.RankTypeAllConsume;
                break;
            case 2:
                type = RankType.RankTypeTodayConsume;
                break;
            case 4:
                type = RankType.RankTypeGuild;
                break;
            case 5:
                type = RankType.RankTypeHorn;
                break;
            case 6:
                type = RankType.RankTypeLover;
                break;
            case 8:
                type = RankType.RankTypeCharm;
                break;
            case 7:
                type = RankType.RankTypeCloth;
                break;
        }
        return type;
    }

    public string getRankNameType(RankType type)
    {
        // Types with no case here, such as RankType_FighterScore and RankTypeCharm, reach
        // LanguageManager.Get with string.Empty.
        string result = string.Empty;
        switch (type)
        {
            case RankType.RankTypeLevel:
                result = "LevelRank";
                break;
            case RankType.RankTypeAllConsume:
                result = "AllConsumeRank";
                break;
            case RankType.RankTypeTodayConsume:
                result = "TodayConsumeRank";
                break;
            case RankType.RankTypeGuild:
                result = "GuildRank";
                break;
            case RankType.RankTypeHorn:
                result = "HornScoreRank";
                break;
            case RankType.RankTypeLover:
                result = "LoverRank";
                break;
            case RankType.RankTypeCloth:
                result = "ClothRank";
                break;
            case RankType.RankTypeChallenge:
                result = "ChallengeRank";
                break;
        }
        return LanguageManager.Get(result);
    }
}
