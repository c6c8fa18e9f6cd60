using System;
using System.Collections;
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The kinds of relation the friend list loads.
/// </summary>
public enum FriendType
{
    FRIEND_TYPE_FRIEND = 0,
    /// <summary>Players met lately (the playmates).</summary>
    FRIEND_TYPE_LBS_RECENT = 1,
    FRIEND_TYPE_BLACKLIST = 2,
    FRIEND_TYPE_BOTTLE = 3,
}

/// <summary>
/// The player's relations: friends, playmates, bottle friends and the black list (one relation a
/// role), the game characters listed among them, and the player's lover. Its events tell when a
/// relation comes, goes or changes and when the lover's record changes. It also runs what is done
/// with a friend: asking a role to be one, gifts, private chat, confession, and the couple's
/// actions (pledge, bond items, break-up, wedding hall and wedding replays).
/// </summary>
public class FriendManager : SingletonMonoBehaviour<FriendManager>
{
    /// <summary>
    /// The intimacy level a friend needs before the player may confess to them.
    /// </summary>
    public const int ConfessionIntimacyLevel = 3;

    /// <summary>
    /// The bond level a couple needs before they may hold a wedding.
    /// </summary>
    public const int WeddingLoveLevel = 2;

    public List<Action> OnRelationLoadAction = new List<Action>();
    public List<Action<RelationVO>> OnFriendShipChangedAction = new List<Action<RelationVO>>();
    public List<Action<RelationVO>> OnAddRelationAction = new List<Action<RelationVO>>();
    public List<Action<RelationVO>> OnRemoveRelationAction = new List<Action<RelationVO>>();
    public List<Action<LoverVO>> OnLoverInfoChangedAction = new List<Action<LoverVO>>();

    /// <summary>
    /// Whether the viewers' comments fly over a wedding cutscene.
    /// </summary>
    public bool WeddingBarrageIsShow = true;

    readonly Dictionary<long, RelationVO> m_Relations = new Dictionary<long, RelationVO>();
    readonly Dictionary<SystemNPC.NPCType, SystemNPC> m_Npcs = new Dictionary<SystemNPC.NPCType, SystemNPC>();
    LoverVO m_Lover;
    bool m_LoverLoaded;

    /// <summary>
    /// The role the next gift from the bag goes to; 0 for none.
    /// </summary>
    long m_GiftTarget;

    /// <summary>
    /// The player's lover; null for none.
    /// </summary>
    public LoverVO lover
    {
        get { return m_Lover; }
    }

    void Start()
    {
        StartCoroutine(LoadRelations());
        if (!m_LoverLoaded)
        {
            StartCoroutine(LoadLover());
        }
    }

    #region relations

    public RelationVO[] GetAllRelations()
    {
        return new List<RelationVO>(m_Relations.Values).ToArray();
    }

    public FriendVO[] GetAllFriends()
    {
        List<FriendVO> friends = new List<FriendVO>();
        foreach (RelationVO relation in m_Relations.Values)
        {
            if (relation is FriendVO)
            {
                friends.Add((FriendVO)relation);
            }
        }
        return friends.ToArray();
    }

    public RelationVO GetRelationVO(long roleId)
    {
        RelationVO relation;
        m_Relations.TryGetValue(roleId, out relation);
        return relation;
    }

    public FriendVO GetFriendVO(long roleId)
    {
        return GetRelationVO(roleId) as FriendVO;
    }

    public bool isFriend(long roleId)
    {
        return GetFriendVO(roleId) != null;
    }

    /// <summary>
    /// The name the friend list holds for a friend; empty for a role that is not a friend.
    /// </summary>
    public string GetFriendNickName(long roleId)
    {
        FriendVO friend = GetFriendVO(roleId);
        return friend != null ? friend.NickName : string.Empty;
    }

    /// <summary>
    /// The game character of that kind, as the friend list shows it.
    /// </summary>
    public SystemNPC GetNPC(SystemNPC.NPCType type)
    {
        SystemNPC npc;
        if (!m_Npcs.TryGetValue(type, out npc))
        {
            npc = new SystemNPC(type);
            m_Npcs.Add(type, npc);
        }
        return npc;
    }

    /// <summary>
    /// The role as a playmate: the relation already held for it, else a playmate made from the
    /// role's record (asked from the server) and kept from now on; refData.data stays null for a
    /// role the server does not have.
    /// </summary>
    public IEnumerator GetPlaymateVO(long roleId, RefData<PlaymateVO> refData)
    {
        PlaymateVO playmate = GetRelationVO(roleId) as PlaymateVO;
        if (playmate != null)
        {
            refData.data = playmate;
            yield break;
        }

        RefData<PlayerPublicInfo> info = new RefData<PlayerPublicInfo>();
        yield return StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetSimpleRolePublic(roleId, info));
        if (info.data == null)
        {
            refData.data = null;
            yield break;
        }

        playmate = new PlaymateVO();
        playmate.RoleId = roleId;
        playmate.addTime = Singleton<TimeManager>.instance.GetServerSeconds();
        playmate.friendShip = new FriendInfo()
        {
            friendID = roleId,
            friendName = info.data.Nick,
            gender = (int)info.data.Gender,
            recentInteractionTime = Singleton<TimeManager>.instance.GetServerTick(),
        };
        playmate.level = info.data.Level;
        // A friend, a bottle friend or a black-listed role keeps its own relation.
        if (!m_Relations.ContainsKey(roleId))
        {
            m_Relations.Add(roleId, playmate);
        }
        refData.data = playmate;
    }

    /// <summary>
    /// Loads the role's friends and black list from the server and tells they are loaded.
    /// </summary>
    public IEnumerator LoadRelations()
    {
        WaitForResp<RLSGetRelationListReq, RLSGetRelationListResp> net = new WaitForResp<RLSGetRelationListReq, RLSGetRelationListResp>(new RLSGetRelationListReq()
        {
            roleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId,
        });
        yield return StartCoroutine(net);
        if (net.error != null || net.resp.nErrorCode != 0)
        {
            yield break;
        }
        foreach (FriendInfo info in net.resp.arrFriendInfo)
        {
            AddLoadedRelation(new FriendVO(), info);
        }
        foreach (FriendInfo info in net.resp.arrBlackListInfo)
        {
            AddLoadedRelation(new BlankListFriendVO(), info);
        }
        WeakAction.Execute(OnRelationLoadAction);
    }

    void AddLoadedRelation(RelationVO relation, FriendInfo info)
    {
        relation.RoleId = info.friendID;
        relation.friendShip = info;
        relation.level = info.level;
        m_Relations[info.friendID] = relation;
    }

    /// <summary>
    /// Loads afresh the records (name, gender, level) of the relations of that kind from the
    /// server and tells each change.
    /// </summary>
    public IEnumerator LoadFriends(FriendType type)
    {
        List<long> roleIds = new List<long>();
        foreach (RelationVO relation in m_Relations.Values)
        {
            if (IsOfType(relation, type))
            {
                roleIds.Add(relation.RoleId);
            }
        }
        if (roleIds.Count == 0)
        {
            yield break;
        }

        RefData<List<RoleGeneralInfo>> infos = new RefData<List<RoleGeneralInfo>>();
        yield return StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetRoleRoleGeneralInfo(roleIds.ToArray(), infos));
        if (infos.data == null)
        {
            yield break;
        }
        foreach (RoleGeneralInfo general in infos.data)
        {
            if (general == null || general.stRolePublicInfo == null)
            {
                continue;
            }
            RelationVO relation = GetRelationVO(general.stRolePublicInfo.nRoleID);
            if (relation == null || !IsOfType(relation, type))
            {
                continue;
            }
            relation.NickName = general.stRolePublicInfo.szRoleName;
            relation.gender = (uint)general.stRolePublicInfo.gender;
            relation.level = general.stRolePublicInfo.nLevel;
            WeakAction.Execute(OnFriendShipChangedAction, relation);
        }
    }

    static bool IsOfType(RelationVO relation, FriendType type)
    {
        switch (type)
        {
            case FriendType.FRIEND_TYPE_FRIEND:
                return relation is FriendVO;
            case FriendType.FRIEND_TYPE_LBS_RECENT:
                return relation is PlaymateVO;
            case FriendType.FRIEND_TYPE_BLACKLIST:
                return relation is BlankListFriendVO;
            case FriendType.FRIEND_TYPE_BOTTLE:
                return relation is BottleFriendVO;
        }
        return false;
    }

    /// <summary>
    /// Asks the server to make the role a friend. Once it agrees the role is listed as a friend,
    /// in place of any other relation it had.
    /// </summary>
    public void AddFriend(long roleId, SourceChannel source)
    {
        if (SingletonMonoBehaviour<RoleManager>.instance.IsMe(roleId))
        {
            return;
        }
        if (isFriend(roleId))
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("already_friend");
            return;
        }
        StartCoroutine(AddFriendNet(roleId));
    }

    IEnumerator AddFriendNet(long roleId)
    {
        WaitForResp<RLSAddFriendReq, RLSAddFriendResp> net = new WaitForResp<RLSAddFriendReq, RLSAddFriendResp>(new RLSAddFriendReq()
        {
            addDestType = AddDestType.ADDDEST_TYPE_GAMER,
            addeeID = roleId,
        });
        yield return StartCoroutine(net);
        if (net.error != null)
        {
            yield break;
        }

        RefData<PlayerPublicInfo> info = new RefData<PlayerPublicInfo>();
        yield return StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetSimpleRolePublic(roleId, info));

        FriendVO friend = new FriendVO();
        friend.RoleId = roleId;
        friend.friendShip = new FriendInfo()
        {
            friendID = roleId,
            friendName = info.data != null ? info.data.Nick : string.Empty,
            gender = info.data != null ? (int)info.data.Gender : 0,
            recentInteractionTime = Singleton<TimeManager>.instance.GetServerTick(),
        };
        if (info.data != null)
        {
            friend.level = friend.friendShip.level = info.data.Level;
        }

        RelationVO old = GetRelationVO(roleId);
        if (old != null)
        {
            friend.chatTime = old.chatTime;
            m_Relations.Remove(roleId);
            WeakAction.Execute(OnRemoveRelationAction, old);
        }
        m_Relations.Add(roleId, friend);
        WeakAction.Execute(OnAddRelationAction, (RelationVO)friend);
        Singleton<MessageBoxManager>.instance.ShowStringTableMessage("add_friend_success");
    }

    /// <summary>
    /// Opens the friend panel on a private chat with the role.
    /// </summary>
    public void OpenPrivateChat(long roleId)
    {
        if (SingletonMonoBehaviour<RoleManager>.instance.IsMe(roleId))
        {
            return;
        }
        SingletonBehaviour<UIManager>.instance.AddPanelAsync<long>(UIPath.FriendPanel, new UIData<long>(roleId));
    }

    /// <summary>
    /// Lets the player choose one friend; the choice goes to callback.
    /// </summary>
    public void SelectFriendAction(string okLabel, Action<long> callback)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync<Action<long>>(UIPath.SelectFriendPanel, new UIData<Action<long>>(callback));
    }

    #endregion

    #region gifts

    /// <summary>
    /// Opens the bag for the player to choose a gift for the friend: the next item the bag gives
    /// (GiveGiftToFriend with an item) goes to that friend.
    /// </summary>
    public void GiveGiftToFriend(long roleId)
    {
        if (!isFriend(roleId) && (m_Lover == null || m_Lover.RoleId != roleId))
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_friend");
            return;
        }
        m_GiftTarget = roleId;
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.BagPanel);
    }

    /// <summary>
    /// Gives that many of the item: to the friend the bag was opened for, else to a friend the
    /// player chooses.
    /// </summary>
    public void GiveGiftToFriend(uint itemId, int quantity)
    {
        if (m_GiftTarget != 0)
        {
            long roleId = m_GiftTarget;
            m_GiftTarget = 0;
            StartCoroutine(GiveNet(roleId, itemId, quantity));
            return;
        }
        SelectFriendAction(Singleton<StringTableReader>.instance.GetItem("send"), roleId =>
        {
            StartCoroutine(GiveNet(roleId, itemId, quantity));
        });
    }

    IEnumerator GiveNet(long roleId, uint itemId, int quantity)
    {
        PDBGiveReq req = new PDBGiveReq();
        req.nGiverID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        req.nGiveeID = roleId;
        // Items the player already owns, not goods bought for the friend.
        req.giveType = GiveType.EnmGiveType_Reward;
        req.arrGoodsInfo.Add(new ItemExtra() { nItemID = (int)itemId, nQuantity = (uint)quantity });
        WaitForResp<PDBGiveReq, PDBGiveResp> net = new WaitForResp<PDBGiveReq, PDBGiveResp>(req);
        yield return StartCoroutine(net);
        if (net.error != null)
        {
            yield break;
        }
        Singleton<MessageBoxManager>.instance.ShowStringTableMessage("send_ok");
        // A gift to the lover raises the couple's bond.
        if (m_Lover != null && m_Lover.RoleId == roleId)
        {
            yield return StartCoroutine(LoadLover());
        }
    }

    #endregion

    #region lover

    /// <summary>
    /// Loads the player's lover from the server and tells the change; the lover is null after it
    /// when the player has none.
    /// </summary>
    public IEnumerator LoadLover()
    {
        m_LoverLoaded = true;
        long myId = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        WaitForResp<RLSGetLoverInfoReq, RLSGetLoverInfoResp> net = new WaitForResp<RLSGetLoverInfoReq, RLSGetLoverInfoResp>(new RLSGetLoverInfoReq() { roleID = myId }, false);
        yield return StartCoroutine(net);
        if (net.error != null)
        {
            yield break;
        }

        LoverInfo info = net.resp.loverInfo;
        if (info == null || info.loverID == 0)
        {
            m_Lover = null;
            yield break;
        }

        LoverVO lover = m_Lover != null && m_Lover.RoleId == info.loverID ? m_Lover : new LoverVO();
        lover.RoleId = info.loverID;
        lover.loverInfo = info;
        lover.friendShip = info.loverFrindship;
        m_Lover = lover;
        WeakAction.Execute(OnLoverInfoChangedAction, m_Lover);
    }

    /// <summary>
    /// Asks the server for another role's couple record; callback gets the reply when it comes.
    /// </summary>
    public IEnumerator getOtherLoadLover(long roleId, Action<RLSGetLoverInfoResp> callback)
    {
        WaitForResp<RLSGetLoverInfoReq, RLSGetLoverInfoResp> net = new WaitForResp<RLSGetLoverInfoReq, RLSGetLoverInfoResp>(new RLSGetLoverInfoReq() { roleID = roleId }, false);
        yield return StartCoroutine(net);
        if (net.error == null && callback != null)
        {
            callback(net.resp);
        }
    }

    /// <summary>
    /// Sets the couple's pledge and tells the change.
    /// </summary>
    public void UpdateLoverDeclaration(string declaration)
    {
        if (m_Lover == null)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_lover");
            return;
        }
        m_Lover.LoverDeclaration = declaration ?? string.Empty;
        WeakAction.Execute(OnLoverInfoChangedAction, m_Lover);
    }

    /// <summary>
    /// Opens the bag for gifts to the lover, which raise the couple's bond.
    /// </summary>
    public void UseAddLoverValueItems()
    {
        if (m_Lover == null)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_lover");
            return;
        }
        GiveGiftToFriend(m_Lover.RoleId);
    }

    /// <summary>
    /// Opens the confession to the role.
    /// </summary>
    public void ShowConfession(long roleId)
    {
        if (m_Lover != null)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("have_lover");
            return;
        }
        SingletonBehaviour<UIManager>.instance.AddPanelAsync<long>(UIPath.LoverConfessionPanel, new UIData<long>(roleId));
    }

    /// <summary>
    /// Lets the player choose the friend to confess to, then opens the confession to them.
    /// </summary>
    public void ConfessionToFriend()
    {
        if (m_Lover != null)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("have_lover");
            return;
        }
        SelectFriendAction(Singleton<StringTableReader>.instance.GetItem("ConfessionTo"), ShowConfession);
    }

    /// <summary>
    /// After the player confirms, opens the break-up with the lover.
    /// </summary>
    public void BreakLover()
    {
        if (m_Lover == null)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_lover");
            return;
        }
        long loverId = m_Lover.RoleId;
        Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("break_lover_confirm"), result =>
        {
            if (result == MessageBoxManager.Result.OK)
            {
                SingletonBehaviour<UIManager>.instance.AddPanelAsync<long>(UIPath.BreakLoverPanel, new UIData<long>(loverId));
            }
        }, true);
    }

    public void OpenWeddingHall()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.WeddingHallPanel);
    }

    /// <summary>
    /// Plays the recording of a wedding: the video the file storage keeps under the wedding's id,
    /// fetched to the device and shown full screen in a web view.
    /// </summary>
    public void LoadWeddingVideo(long weddingId)
    {
        COSManager.loadFile("wedding_" + weddingId, string.Empty, path =>
        {
            GameObject view = new GameObject("WeddingVideo");
            WebViewController web = view.AddComponent<WebViewController>();
            // The back key (4) closes the video.
            web.OnWebReceivedKeyCode += keyCode =>
            {
                if (keyCode == 4)
                {
                    Destroy(view);
                }
            };
            web.Load("file://" + path);
        },
        (type, message) =>
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("wedding_video_not_found");
        });
    }

    /// <summary>
    /// The wedding comment a notification carries, as the cutscene keeps it.
    /// </summary>
    public static BarrageData GetBarrageData(BarrageInfo info)
    {
        BarrageData data = new BarrageData();
        data.info = info;
        return data;
    }

    #endregion
}
