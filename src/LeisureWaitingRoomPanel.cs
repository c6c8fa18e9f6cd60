using UnityEngine;

/// <summary>
/// The leisure room's view: the room's players stand on the stage as they come and go, and
/// LeisureRoom3DProxy beside it runs their seats, the area gates and the walk the joystick drives.
/// </summary>
public class LeisureWaitingRoomPanel : BaseDialogPanel, IRoom3DProxy
{
    LeisureRoom3DProxy room3DProxy;
    public JoyStickEx joyStick;

    void IRoom3DProxy.SitDown(bool sit)
    {
    }

    protected override void Awake()
    {
        room3DProxy = gameObject.AddComponent<LeisureRoom3DProxy>();
        base.Awake();
        observer.Add<RoleRoomDetail>(SingletonMonoBehaviour<WaitingRoomManager>.instance.RoleRoomAddAction, AddRole);
        observer.Add<RoleRoomDetail>(SingletonMonoBehaviour<WaitingRoomManager>.instance.RoleRoomRemoveAction, RemoveRole);
    }

    void Start()
    {
        foreach (RoleRoomDetail detail in SingletonMonoBehaviour<WaitingRoomManager>.instance.roomInfo.nRoomPlayers)
        {
            AddRole(detail);
        }
        joyStick.OnMoveAction += room3DProxy.MyRoleMove;
        joyStick.OnStopAction += room3DProxy.MyRoleStop;
    }

    void AddRole(RoleRoomDetail detail)
    {
        SingletonMonoBehaviour<StageManager>.instance.CreatePlayer(detail.player, true);
    }

    void RemoveRole(RoleRoomDetail detail)
    {
        Player player = SingletonMonoBehaviour<StageManager>.instance.GetPlayer(detail.RoleId);
        if (player != null)
        {
            SingletonMonoBehaviour<StageManager>.instance.RemovePlayer(player);
        }
    }

    public override void Close()
    {
        StartCoroutine(SingletonMonoBehaviour<WaitingRoomManager>.instance.ExitRoom());
    }
}
