using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The 3D side of a room beside its panel: the room's players stand on the stage (in a waiting
/// room the players of WaitingRoomManager's room as they come and go; with no room, as in the
/// palace, the local player alone), the local player walks by the joystick, and the others walk
/// to the points the server relays. While SynchroPosition is on, the local player's position goes
/// to the server once a second while it walks, and once more where it stops.
/// </summary>
public class Room3DProxy : BaseProxy<IRoom3DProxy>
{
    /// <summary>
    /// The walking speed the walk and run animations are made for.
    /// </summary>
    public const float WalkSpeed = 1.4f;

    /// <summary>
    /// Apart along the row the players first stand in.
    /// </summary>
    public const float PlayerSpacing = 1.2f;

    public const string BornPointName = "BornPoint";

    public bool SynchroPosition = true;

    bool m_SendingPosition;
    PlayerAI m_MyAI;

    protected override void Awake()
    {
        base.Awake();
        RegistNet();
        gameObject.AddComponent<LoverTokenEffectProxy>();
        gameObject.AddComponent<UseItemProxy>();
        WaitingRoomManager manager = SingletonMonoBehaviour<WaitingRoomManager>.instance;
        observer.Add<RoleRoomDetail>(manager.RoleRoomAddAction, AddRole);
        observer.Add<RoleRoomDetail>(manager.UpdateRoomRoleInfoAction, UpdateRole);
        observer.Add<RoleRoomDetail>(manager.RoleRoomRemoveAction, RemoveRole);
    }

    void Start()
    {
        RoomInfo room = SingletonMonoBehaviour<WaitingRoomManager>.instance.roomInfo;
        if (room == null)
        {
            PlayerData me = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
            if (me != null)
            {
                CreateRole(me.publicInfo, 0, 1);
            }
            return;
        }
        for (int i = 0; i < room.nRoomPlayers.Count; i++)
        {
            RoleRoomDetail detail = room.nRoomPlayers[i];
            if (detail != null)
            {
                CreateRole(detail.player, i, room.nRoomPlayers.Count);
            }
        }
    }

    protected override void OnDestroy()
    {
        CancelInvoke("SendPositionToServer");
        base.OnDestroy();
    }

    #region 房间角色
    void AddRole(RoleRoomDetail detail)
    {
        RoomInfo room = SingletonMonoBehaviour<WaitingRoomManager>.instance.roomInfo;
        if (detail == null || room == null || !room.nRoomPlayers.Contains(detail))
        {
            return;
        }
        CreateRole(detail.player, room.nRoomPlayers.IndexOf(detail), room.nRoomPlayers.Count);
    }

    /// <summary>
    /// A role that became an observer leaves the stage; one that became a player comes on it.
    /// </summary>
    void UpdateRole(RoleRoomDetail detail)
    {
        RoomInfo room = SingletonMonoBehaviour<WaitingRoomManager>.instance.roomInfo;
        if (detail == null || room == null)
        {
            return;
        }
        if (room.nRoomPlayers.Contains(detail))
        {
            if (SingletonMonoBehaviour<StageManager>.instance.GetPlayer(detail.RoleId) == null)
            {
                CreateRole(detail.player, room.nRoomPlayers.IndexOf(detail), room.nRoomPlayers.Count);
            }
        }
        else
        {
            RemoveRole(detail);
        }
    }

    void RemoveRole(RoleRoomDetail detail)
    {
        if (detail == null)
        {
            return;
        }
        Player player = SingletonMonoBehaviour<StageManager>.instance.GetPlayer(detail.RoleId);
        if (player != null)
        {
            if (IsMySelf(detail.RoleId))
            {
                StopSynchroPosition();
                m_MyAI = null;
            }
            SingletonMonoBehaviour<StageManager>.instance.RemovePlayer(player);
        }
    }

    /// <summary>
    /// Puts the role on the stage, the index-th of count along a row through the scene's born
    /// point, walking by its AI: the local player's takes the joystick, the others' walk where
    /// the server says.
    /// </summary>
    void CreateRole(PlayerPublicInfo info, int index, int count)
    {
        if (info == null)
        {
            return;
        }
        StageManager stage = SingletonMonoBehaviour<StageManager>.instance;
        bool existed = stage.GetPlayer(info.RoleID) != null;
        Player player = stage.CreatePlayer(info, true);
        if (player == null || existed)
        {
            return;
        }
        Vector3 position = BornPosition();
        position.x += (index - (count - 1) * 0.5f) * PlayerSpacing;
        player.transform.localPosition = position;

        AStarMoveAI ai = IsMySelf(info.RoleID) ? CharacterControl.Get<PlayerAI>(player.gameObject) : CharacterControl.Get<AStarMoveAI>(player.gameObject);
        if (ai != null)
        {
            ai.SetAim(new GameObject("target"));
            ai.speed = WalkSpeed;
            ai.Idle();
        }
    }

    Vector3 BornPosition()
    {
        GameObject scene = SingletonMonoBehaviour<SdoSceneManager>.instance.GetGameScene();
        GameObject born = scene != null ? GameUtils.FindGameObjectInChildrenByName(scene, BornPointName) : null;
        if (born == null)
        {
            return Vector3.zero;
        }
        return SingletonMonoBehaviour<StageManager>.instance.StageRoot.transform.InverseTransformPoint(born.transform.position);
    }

    PlayerAI MyAI
    {
        get
        {
            if (m_MyAI == null)
            {
                Player player = SingletonMonoBehaviour<StageManager>.instance.MyPlayer;
                if (player != null)
                {
                    m_MyAI = CharacterControl.Get<PlayerAI>(player.gameObject);
                }
            }
            return m_MyAI;
        }
    }
    #endregion

    #region 本地玩家
    /// <summary>
    /// The local player takes a step along the direction (seen from the camera), at speed times
    /// the walking speed.
    /// </summary>
    public void MyRoleMove(Vector3 dir, float speed)
    {
        PlayerAI ai = MyAI;
        if (ai == null)
        {
            return;
        }
        ai.speed = WalkSpeed * speed;
        if (ai.Move(dir))
        {
            StartSynchroPosition();
        }
    }

    public void MyRoleStop()
    {
        PlayerAI ai = MyAI;
        if (ai == null)
        {
            return;
        }
        if (!ai.isSeating)
        {
            ai.StopAutoMove();
            ai.StopMove();
        }
        StopSynchroPosition();
    }
    #endregion

    #region 位置同步
    void StartSynchroPosition()
    {
        if (!SynchroPosition || m_SendingPosition)
        {
            return;
        }
        InvokeRepeating("SendPositionToServer", 0, 1);
        m_SendingPosition = true;
    }

    void StopSynchroPosition()
    {
        if (!SynchroPosition || !m_SendingPosition)
        {
            return;
        }
        SendPositionToServer();
        CancelInvoke("SendPositionToServer");
        m_SendingPosition = false;
    }

    /// <summary>
    /// Sends the local player's position on the stage, in thousandths of a unit.
    /// </summary>
    void SendPositionToServer()
    {
        Player player = SingletonMonoBehaviour<StageManager>.instance.MyPlayer;
        if (player == null)
        {
            return;
        }
        Vector3 pos = player.transform.localPosition;
        GASDoActionReq req = new GASDoActionReq();
        req.nRoleID = MyRoleId;
        req.actionID = ActionID.AID_DESTPOINT;
        req.arr32Params.Add((int)(pos.x * 1000f));
        req.arr32Params.Add((int)(pos.y * 1000f));
        req.arr32Params.Add((int)(pos.z * 1000f));
        WaitForResp<GASDoActionReq, GASDoActionResp> net = new WaitForResp<GASDoActionReq, GASDoActionResp>(req);
        net.showError = false;
    }

    /// <summary>
    /// Another player walks to the point it sent, or stops.
    /// </summary>
    void GASDoActionNoti(GASDoActionNoti noti)
    {
        if (IsMySelf(noti.nRoleID))
        {
            return;
        }
        Player player = SingletonMonoBehaviour<StageManager>.instance.GetPlayer(noti.nRoleID);
        AStarMoveAI ai = player != null ? CharacterControl.Get<AStarMoveAI>(player.gameObject) : null;
        if (ai == null)
        {
            return;
        }
        switch (noti.actionID)
        {
            case ActionID.AID_DESTPOINT:
                if (noti.arr32Params.Count >= 3)
                {
                    ai.AutoMove(new Vector3(noti.arr32Params[0] / 1000f, noti.arr32Params[1] / 1000f, noti.arr32Params[2] / 1000f));
                }
                break;
            case ActionID.AID_STOP:
                ai.StopAutoMove();
                ai.StopMove();
                break;
        }
    }
    #endregion

    /// <summary>
    /// Shows each pair of lovers on the stage with the effect of their love token between them,
    /// while both are there.
    /// </summary>
    public class LoverTokenEffectProxy : ObserverMonoBehaviour
    {
        readonly Dictionary<string, LoverIdleBridge> m_Bridges = new Dictionary<string, LoverIdleBridge>();

        void Awake()
        {
            StageManager stage = SingletonMonoBehaviour<StageManager>.instance;
            observer.Add<RoleKey>(stage.OnPlayerCreatedAction, key => Refresh());
            observer.Add<RoleKey>(stage.OnPlayerRemovedAction, OnPlayerRemoved);
            observer.Add<RoleRoomDetail>(SingletonMonoBehaviour<WaitingRoomManager>.instance.UpdateRoomRoleInfoAction, detail => Refresh());
        }

        void Start()
        {
            Refresh();
        }

        void OnPlayerRemoved(RoleKey key)
        {
            // The player is still on the stage while this runs, so it is left out by id.
            Refresh(key != null ? key.roleId : 0);
        }

        void Refresh()
        {
            Refresh(0);
        }

        void Refresh(long leavingRoleId)
        {
            Dictionary<string, LoverIdleBridge> old = new Dictionary<string, LoverIdleBridge>(m_Bridges);
            m_Bridges.Clear();
            RoomInfo room = SingletonMonoBehaviour<WaitingRoomManager>.instance.roomInfo;
            if (room != null)
            {
                StageManager stage = SingletonMonoBehaviour<StageManager>.instance;
                foreach (RoleRoomDetail detail in room.nRoomPlayers)
                {
                    if (detail == null || detail.loverInfo == null || detail.loverInfo.loverID == 0 || detail.loverInfo.nKeepsakeSEID == 0)
                    {
                        continue;
                    }
                    long roleId = detail.RoleId;
                    long loverId = detail.loverInfo.loverID;
                    if (roleId == leavingRoleId || loverId == leavingRoleId)
                    {
                        continue;
                    }
                    Player player1 = stage.GetPlayer(roleId);
                    Player player2 = stage.GetPlayer(loverId);
                    if (player1 == null || player2 == null)
                    {
                        continue;
                    }
                    string pair = roleId < loverId ? roleId + "_" + loverId : loverId + "_" + roleId;
                    if (m_Bridges.ContainsKey(pair))
                    {
                        continue;
                    }
                    LoveToken.EffectInfo effect = Singleton<LoveToken>.instance.getEffectByTypeIdAndLevel(detail.loverInfo.nKeepsakeSEID, detail.loverInfo.nKeepsakeLevel);
                    if (effect == null)
                    {
                        continue;
                    }
                    LoverIdleBridge bridge;
                    if (!old.TryGetValue(pair, out bridge) || bridge == null)
                    {
                        bridge = new GameObject("LoverToken_" + pair).AddComponent<LoverIdleBridge>();
                        bridge.transform.parent = transform;
                    }
                    old.Remove(pair);
                    m_Bridges[pair] = bridge;
                    if (bridge.player1 != player1 || bridge.player2 != player2 || bridge.loverTokenEffectId != effect.effectId)
                    {
                        bridge.player1 = player1;
                        bridge.player2 = player2;
                        bridge.loverTokenEffectId = effect.effectId;
                        bridge.PlayLoverTokenEffect();
                    }
                }
            }
            foreach (LoverIdleBridge bridge in old.Values)
            {
                if (bridge != null)
                {
                    bridge.StopEffect();
                    Destroy(bridge.gameObject);
                }
            }
        }
    }
}
