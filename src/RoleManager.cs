using System;
using System.Collections;
using System.Collections.Generic;
using SDO;
using sdolib;
using UnityEngine;

/// <summary>
/// The local role and the other roles the client has met. The start loads the local role
/// (LoadMyRole) into myPlayerData; other roles' public information is asked from the server and
/// kept in a cache by RoleKey, where the local role's is myPlayerData.publicInfo itself. A change
/// to a role's information (any role's: handlers check the RoleID) is told through the
/// OnPlayer...ChangeAction lists; a change of the local role's level through OnRoleLevelChange.
/// </summary>
public class RoleManager : SingletonMonoBehaviour<RoleManager>
{
    public PlayerData myPlayerData = new PlayerData();

    /// <summary>
    /// The server (zone) and the channel the role is on.
    /// </summary>
    public uint mZoneId;
    public int mChannelId;

    public List<Action<PlayerPublicInfo>> OnPlayerAvatarChangeAction = new List<Action<PlayerPublicInfo>>();
    public List<Action<PlayerPublicInfo>> OnPlayerInfoChangeAction = new List<Action<PlayerPublicInfo>>();
    public List<Action<PlayerPublicInfo>> OnPlayerSkillChangeAction = new List<Action<PlayerPublicInfo>>();
    public List<Action> OnRoleLevelChange = new List<Action>();

    readonly Dictionary<RoleKey, PlayerPublicInfo> m_RoleCache = new Dictionary<RoleKey, PlayerPublicInfo>();

    // The local role's level as last told, to notice a change.
    int m_Level;

    public long RoleId
    {
        get { return myPlayerData.publicInfo.RoleID; }
    }

    public string RoleName
    {
        get { return myPlayerData.publicInfo.Nick; }
    }

    /// <summary>
    /// GenderPolicy.MALE or GenderPolicy.FEMALE.
    /// </summary>
    public uint RoleGender
    {
        get { return myPlayerData.publicInfo.Gender; }
    }

    public int RoleLevel
    {
        get { return myPlayerData.publicInfo.Level; }
    }

    public int RoleVipLevel
    {
        get { return myPlayerData.publicInfo.VipLevel; }
    }

    public int RoleStamina
    {
        get { return myPlayerData.privateInfo.Stamina; }
    }

    /// <summary>
    /// The item ids of the role's saved outfit.
    /// </summary>
    public List<uint> RoleAvatars
    {
        get { return myPlayerData.publicInfo.avatarList; }
    }

    /// <summary>
    /// The money the role can pay with: its money and its bound money together.
    /// </summary>
    public int payMoney
    {
        get
        {
            return myPlayerData.privateInfo.GetAssetValue(AssetType.AssetMoney)
                + myPlayerData.privateInfo.GetAssetValue(AssetType.AssetBindMoney);
        }
    }

    public GuideStage guidePoint
    {
        get { return myPrivateInfo.guideStage; }
    }

    /// <summary>
    /// How the role chose to start: 0 as a new player, 1 as an experienced one.
    /// </summary>
    public int FreshType
    {
        get { return myPrivateInfo.nFreshType; }
    }

    RolePrivateInfo myPrivateInfo
    {
        get
        {
            if (myPlayerData.privateInfo.privateInfo == null)
            {
                myPlayerData.privateInfo.privateInfo = new RolePrivateInfo();
            }
            return myPlayerData.privateInfo.privateInfo;
        }
    }

    public bool IsMe(long roleId)
    {
        return roleId == RoleId;
    }

    /// <summary>
    /// Loads the role that logged in: its public and private records, outfit, skills and
    /// attributes, then its currencies.
    /// </summary>
    public IEnumerator LoadMyRole()
    {
        PDBGetRoleInfoReq req = new PDBGetRoleInfoReq();
        req.nRoleType = (int)(RoleInfoScope.RoleInfoScope_Public | RoleInfoScope.RoleInfoScope_Private);
        WaitForResp<PDBGetRoleInfoReq, PDBGetRoleInfoResp> net = new WaitForResp<PDBGetRoleInfoReq, PDBGetRoleInfoResp>(req);
        yield return StartCoroutine(net);
        if (net.error != null || net.resp.arrRolePublicInfo.Count == 0)
        {
            DebugerLog.LogWarning("RoleManager: no role loaded (" + net.error + ")");
            yield break;
        }

        PDBGetRoleInfoResp resp = net.resp;
        PlayerPublicInfo publicInfo = myPlayerData.publicInfo;
        PlayerData.ParsePublicInfo(resp.arrRolePublicInfo[0], ref publicInfo);
        myPlayerData.publicInfo = publicInfo;
        if (resp.arrAvatarInfo.Count > 0 && resp.arrAvatarInfo[0] != null)
        {
            publicInfo.AvatrInfo = resp.arrAvatarInfo[0];
        }
        if (resp.arrRoleSkillInfo.Count > 0 && resp.arrRoleSkillInfo[0] != null)
        {
            publicInfo.skillInfo = resp.arrRoleSkillInfo[0];
        }
        if (resp.arrRoleAttrInfo.Count > 0)
        {
            publicInfo.attrInfo = resp.arrRoleAttrInfo[0];
        }
        if (resp.arrRolePrivateInfo.Count > 0)
        {
            PlayerData.ParsePrivateInfo(resp.arrRolePrivateInfo[0], ref myPlayerData.privateInfo);
        }
        mZoneId = myPrivateInfo.nZoneID;
        mChannelId = myPrivateInfo.nChannelID;
        m_Level = publicInfo.Level;
        AddPlayerDataInCache(publicInfo);

        yield return StartCoroutine(LoadMyAssets());
        DebugerLog.Log("RoleManager loaded role " + RoleId + " " + RoleName);
    }

    /// <summary>
    /// Asks the server for every currency of the role and keeps them.
    /// </summary>
    IEnumerator LoadMyAssets()
    {
        PDBGetRoleAssetReq req = new PDBGetRoleAssetReq();
        req.nRoleID = RoleId;
        foreach (AssetType type in Enum.GetValues(typeof(AssetType)))
        {
            if (!req.arrAssetType.Contains(type))
            {
                req.arrAssetType.Add(type);
            }
        }
        WaitForResp<PDBGetRoleAssetReq, PDBGetRoleAssetResp> net = new WaitForResp<PDBGetRoleAssetReq, PDBGetRoleAssetResp>(req, false);
        yield return StartCoroutine(net);
        if (net.error != null)
        {
            yield break;
        }
        List<AssetType> types = net.resp.arrAssetType.Count > 0 ? net.resp.arrAssetType : req.arrAssetType;
        for (int i = 0; i < types.Count && i < net.resp.arrAsset.Count; i++)
        {
            myPlayerData.privateInfo.SetAssetValue(types[i], net.resp.arrAsset[i]);
        }
    }

    /// <summary>
    /// The role's currencies changed on the server: reloads them and tells the UI.
    /// </summary>
    public void UpdateAssetToUI()
    {
        StartCoroutine(UpdateAssetCoroutine());
    }

    IEnumerator UpdateAssetCoroutine()
    {
        yield return StartCoroutine(LoadMyAssets());
        WeakAction.Execute(OnPlayerInfoChangeAction, myPlayerData.publicInfo);
    }

    /// <summary>
    /// The local role's information was changed in place: tells the listeners, and those of the
    /// level when it changed.
    /// </summary>
    public void UpdateMyRoleInfo()
    {
        WeakAction.Execute(OnPlayerInfoChangeAction, myPlayerData.publicInfo);
        CheckLevelChange();
    }

    /// <summary>
    /// The role was renamed.
    /// </summary>
    public void UpdateRoleName(long roleId, string nick)
    {
        PlayerPublicInfo info = GetRoleInfoInCache(roleId);
        if (info == null)
        {
            return;
        }
        info.Nick = nick;
        if (info.publicInfo != null)
        {
            info.publicInfo.szRoleName = nick;
        }
        WeakAction.Execute(OnPlayerInfoChangeAction, info);
    }

    /// <summary>
    /// The local role now wears these items (an outfit saved without the server). Items already
    /// worn keep their instance.
    /// </summary>
    public void UpdateMyPlayerAvatar(List<uint> avatars)
    {
        PlayerPublicInfo info = myPlayerData.publicInfo;
        List<AvatarItem> old = info.AvatrInfo != null ? info.AvatrInfo.arrAvatarItem : new List<AvatarItem>();
        if (info.AvatrInfo == null)
        {
            info.AvatrInfo = new AvatarInfo();
        }
        List<AvatarItem> items = new List<AvatarItem>();
        foreach (uint itemId in avatars)
        {
            AvatarItem item = old.Find(worn => worn != null && worn.nItemID == (int)itemId);
            if (item == null)
            {
                item = new AvatarItem();
                item.nItemID = (int)itemId;
                item.nQuantity = 1;
                item.bEnable = true;
            }
            items.Add(item);
        }
        info.AvatrInfo.arrAvatarItem = items;
        WeakAction.Execute(OnPlayerAvatarChangeAction, info);
    }

    /// <summary>
    /// Makes sure the files of the local role's outfit are on the device, starting the load of
    /// their package when one is missing, so that a scene about to start can dress the role.
    /// </summary>
    public void PreloadMyAvatar()
    {
        foreach (uint itemId in RoleAvatars)
        {
            SingletonMonoBehaviour<PreLoadManager>.instance.CheckItemFileInLocal(itemId, true);
        }
    }

    /// <summary>
    /// Moves the new player guide on to the stage (a guide passed is not taken back); with save
    /// the server keeps it.
    /// </summary>
    public void SetGuidePoint(GuideStage stage, bool save = false)
    {
        if (stage > myPrivateInfo.guideStage)
        {
            myPrivateInfo.guideStage = stage;
        }
        if (save)
        {
            SaveGuide();
        }
    }

    public bool HasDataFlag(GameDataFlag flag)
    {
        return myPrivateInfo.arrDataFlag.Contains((int)flag);
    }

    /// <summary>
    /// Sets a one-time mark on the role; with save the server keeps it (else it goes with the next
    /// saved guide stage).
    /// </summary>
    public void AddDataFlag(GameDataFlag flag, bool save)
    {
        if (!HasDataFlag(flag))
        {
            myPrivateInfo.arrDataFlag.Add((int)flag);
        }
        if (save)
        {
            SaveGuide();
        }
    }

    void SaveGuide()
    {
        PDBUpdateGuideReq req = new PDBUpdateGuideReq();
        req.nRoleID = RoleId;
        req.guideStage = myPrivateInfo.guideStage;
        req.arrDataFlag.AddRange(myPrivateInfo.arrDataFlag);
        new WaitForResp<PDBUpdateGuideReq, PDBUpdateGuideResp>(req, false);
    }

    /// <summary>
    /// Counts a tap on a tracked button (or item) on the server.
    /// </summary>
    public void Req_ButtonClick(int buttonId)
    {
        PDBButtonClickReq req = new PDBButtonClickReq();
        req.nRoleID = RoleId;
        req.nButtonID = buttonId;
        new WaitForResp<PDBButtonClickReq, PDBButtonClickResp>(req, false);
    }

    /// <summary>
    /// The role's cached information, or null.
    /// </summary>
    public PlayerPublicInfo GetRoleInfoInCache(long roleId)
    {
        return GetRoleInfoInCache(new RoleKey(roleId, RoleType.Role));
    }

    public PlayerPublicInfo GetRoleInfoInCache(RoleKey key)
    {
        PlayerPublicInfo info;
        m_RoleCache.TryGetValue(key, out info);
        return info;
    }

    /// <summary>
    /// Keeps the information under its key, in place of the one kept before; the local role's
    /// becomes myPlayerData.publicInfo.
    /// </summary>
    public void AddPlayerDataInCache(PlayerPublicInfo info)
    {
        if (info == null)
        {
            return;
        }
        RoleKey key = info.roleKey;
        m_RoleCache[key] = info;
        if (key.type == RoleType.Role && RoleId != 0 && key.roleId == RoleId)
        {
            myPlayerData.publicInfo = info;
        }
    }

    /// <summary>
    /// The role's information: the cached one, else the server's.
    /// </summary>
    public IEnumerator GetSimpleRolePublic(long roleId, RefData<PlayerPublicInfo> refData)
    {
        PlayerPublicInfo cached = GetRoleInfoInCache(roleId);
        if (cached != null)
        {
            refData.data = cached;
            yield break;
        }
        yield return StartCoroutine(GetRolePublicInfo(roleId, refData));
    }

    /// <summary>
    /// Asks the server for the role's public record, outfit and skills, keeps them in the cache
    /// and tells the listeners; refData.data is null when the server has no such role.
    /// </summary>
    public IEnumerator GetRolePublicInfo(long roleId, RefData<PlayerPublicInfo> refData)
    {
        PDBGetRoleInfoReq req = new PDBGetRoleInfoReq();
        req.nRoleType = (int)RoleInfoScope.RoleInfoScope_Public;
        req.arrRoleID.Add(roleId);
        WaitForResp<PDBGetRoleInfoReq, PDBGetRoleInfoResp> net = new WaitForResp<PDBGetRoleInfoReq, PDBGetRoleInfoResp>(req, false);
        yield return StartCoroutine(net);
        refData.data = null;
        if (net.error != null)
        {
            yield break;
        }
        PDBGetRoleInfoResp resp = net.resp;
        for (int i = 0; i < resp.arrRolePublicInfo.Count; i++)
        {
            RolePublicInfo publicInfo = resp.arrRolePublicInfo[i];
            if (publicInfo != null && publicInfo.nRoleID == roleId)
            {
                AvatarInfo avatar = i < resp.arrAvatarInfo.Count ? resp.arrAvatarInfo[i] : null;
                RoleSkillInfo skill = i < resp.arrRoleSkillInfo.Count ? resp.arrRoleSkillInfo[i] : null;
                refData.data = StoreRoleInfo(publicInfo, avatar, skill);
                yield break;
            }
        }
    }

    /// <summary>
    /// The item ids of the role's saved outfit, as the server has it; null when it has no such
    /// role.
    /// </summary>
    public IEnumerator GetRoleAvatarInfo(long roleId, RefData<List<uint>> refData)
    {
        RefData<PlayerPublicInfo> info = new RefData<PlayerPublicInfo>();
        yield return StartCoroutine(GetRolePublicInfo(roleId, info));
        refData.data = info.data != null ? info.data.avatarList : null;
    }

    /// <summary>
    /// The overview of each role (public record and online state); null when the request failed.
    /// </summary>
    public IEnumerator GetRoleRoleGeneralInfo(long[] roleIds, RefData<List<RoleGeneralInfo>> refData)
    {
        RLSGetRoleGeneralInfoReq req = new RLSGetRoleGeneralInfoReq();
        req.arrRoleID.AddRange(roleIds);
        WaitForResp<RLSGetRoleGeneralInfoReq, RLSGetRoleGeneralInfoResp> net = new WaitForResp<RLSGetRoleGeneralInfoReq, RLSGetRoleGeneralInfoResp>(req, false);
        yield return StartCoroutine(net);
        refData.data = net.error == null ? net.resp.arrRoleGeneralInfo : null;
    }

    /// <summary>
    /// The roles whose name or id matches the key, kept in the cache; null when the search failed.
    /// </summary>
    public IEnumerator SearchRolePublicInfoByKey(string key, RefData<PlayerPublicInfo[]> refData)
    {
        RLSSearchRoleReq req = new RLSSearchRoleReq();
        req.szKey = key ?? string.Empty;
        WaitForResp<RLSSearchRoleReq, RLSSearchRoleResp> net = new WaitForResp<RLSSearchRoleReq, RLSSearchRoleResp>(req);
        yield return StartCoroutine(net);
        refData.data = null;
        if (net.error != null)
        {
            yield break;
        }
        List<PlayerPublicInfo> found = new List<PlayerPublicInfo>();
        foreach (RolePublicInfo publicInfo in net.resp.arrRolePublicInfo)
        {
            if (publicInfo != null)
            {
                found.Add(StoreRoleInfo(publicInfo, null, null));
            }
        }
        refData.data = found.ToArray();
    }

    /// <summary>
    /// Takes a role's records from the server into its cached information (made when there is
    /// none), and tells the listeners what changed.
    /// </summary>
    PlayerPublicInfo StoreRoleInfo(RolePublicInfo publicInfo, AvatarInfo avatar, RoleSkillInfo skill)
    {
        PlayerPublicInfo info = GetRoleInfoInCache(publicInfo.nRoleID);
        PlayerData.ParsePublicInfo(publicInfo, ref info);
        if (avatar != null)
        {
            info.AvatrInfo = avatar;
        }
        if (skill != null)
        {
            info.skillInfo = skill;
        }
        AddPlayerDataInCache(info);
        WeakAction.Execute(OnPlayerInfoChangeAction, info);
        if (avatar != null)
        {
            WeakAction.Execute(OnPlayerAvatarChangeAction, info);
        }
        if (skill != null)
        {
            WeakAction.Execute(OnPlayerSkillChangeAction, info);
        }
        if (IsMe(info.RoleID))
        {
            CheckLevelChange();
        }
        return info;
    }

    void CheckLevelChange()
    {
        int level = RoleLevel;
        if (level != m_Level)
        {
            m_Level = level;
            WeakAction.Execute(OnRoleLevelChange);
        }
    }

    /// <summary>
    /// An NPC dancer who fills a match played alone: its table entry when NpcAttrReader has one,
    /// wearing the default outfit of its gender. Kept in the cache as an AINpc of negative id.
    /// </summary>
    public PlayerPublicInfo GetNpc(NPCId id)
    {
        AIPlayerPublicInfo info = new AIPlayerPublicInfo();
        info.RoleID = -(long)id;
        PlayerPublicInfo cached = GetRoleInfoInCache(info.roleKey);
        if (cached != null)
        {
            return cached;
        }

        bool boy = id == NPCId.dancerBoy1 || id == NPCId.dancerBoy2 || id == NPCId.dancerBoy3;
        RolePublicInfo publicInfo = new RolePublicInfo();
        publicInfo.nRoleID = info.RoleID;
        publicInfo.gender = (int)(boy ? GenderPolicy.MALE : GenderPolicy.FEMALE);
        publicInfo.nLevel = 1;
        NpcAttrReader.TInfo attr = Singleton<NpcAttrReader>.instance.GetItem((int)id);
        if (attr != null)
        {
            publicInfo.szRoleName = attr.namex;
            publicInfo.gender = attr.gender;
            publicInfo.nLevel = attr.level;
        }
        PlayerPublicInfo result = info;
        PlayerData.ParsePublicInfo(publicInfo, ref result);

        foreach (uint itemId in Singleton<DefaultAvatarReader>.instance.defaultAvatarIds)
        {
            ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
            if (item != null && (item.Gender & info.Gender) != 0)
            {
                AvatarItem avatar = new AvatarItem();
                avatar.nItemID = (int)itemId;
                avatar.nQuantity = 1;
                avatar.bEnable = true;
                info.AvatrInfo.arrAvatarItem.Add(avatar);
            }
        }
        AddPlayerDataInCache(info);
        return info;
    }

    /// <summary>
    /// Opens the role's full information panel.
    /// </summary>
    public void ShowPlayerInfo(long roleId)
    {
        StartCoroutine(ShowRolePanel(UIPath.RoleInfoPanel, roleId, false, null));
    }

    /// <summary>
    /// Opens the role's short information panel; source tells the panel where it was opened from.
    /// </summary>
    public void ShowSimplePlayerInfo(long roleId, SourceChannel source = SourceChannel.SC_NONE)
    {
        StartCoroutine(ShowRolePanel(UIPath.SimpleRoleInfoPanel, roleId, true, source));
    }

    /// <summary>
    /// Opens the information panel of a role in the room.
    /// </summary>
    public void ShowRoomSimplePlayerInfo(long roleId)
    {
        StartCoroutine(ShowRolePanel(UIPath.RoomRoleInfoPanel, roleId, true, null));
    }

    /// <summary>
    /// Gets the role (fresh from the server, or the cached one when cachedFirst), then opens the
    /// panel and, once it has started, hands it the source (SetSource) and the role (SetRoleInfo).
    /// Nothing opens for a role the server does not have.
    /// </summary>
    IEnumerator ShowRolePanel(string path, long roleId, bool cachedFirst, SourceChannel? source)
    {
        RefData<PlayerPublicInfo> refData = new RefData<PlayerPublicInfo>();
        if (cachedFirst)
        {
            yield return StartCoroutine(GetSimpleRolePublic(roleId, refData));
        }
        else
        {
            yield return StartCoroutine(GetRolePublicInfo(roleId, refData));
        }
        PlayerPublicInfo info = refData.data;
        if (info == null)
        {
            DebugerLog.LogWarning("RoleManager: no role " + roleId + " to show");
            yield break;
        }
        SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(path, (GameObject panel) =>
        {
            if (source.HasValue)
            {
                panel.SendMessage("SetSource", source.Value, SendMessageOptions.DontRequireReceiver);
            }
            panel.SendMessage("SetRoleInfo", info, SendMessageOptions.DontRequireReceiver);
        });
    }

    /// <summary>
    /// The resources path of a head picture: picture headId (0: the default one) of the gender.
    /// </summary>
    public static string HeadPhotoUrl(Gender gender, uint headId)
    {
        return HeadPhotoUrl(gender, (int)headId, (int)PicType.PicType_Little);
    }

    public static string HeadPhotoUrl(Gender gender, int headId, PicType picType)
    {
        return HeadPhotoUrl(gender, headId, (int)picType);
    }

    /// <summary>
    /// The resources path of a head picture of the kind headType (a PicType: PicType_Little is the
    /// plain icon, other kinds have their own files).
    /// </summary>
    public static string HeadPhotoUrl(Gender gender, int headId, int headType)
    {
        string path = "Icon/head/" + (gender == Gender.Gender_Female ? "girl_" : "boy_") + headId;
        if (headType != (int)PicType.PicType_Little)
        {
            path += "_" + headType;
        }
        return path;
    }
}
