using SDO;

/// <summary>
/// Tells that a wedding room was made: CreateWeddingRoomHintPanel gets the room and offers to
/// enter it. The couple of the room always see it; other players only while they keep wedding
/// hints on (the game setting that WaitingRoomManager.ShowWeddingHint reads).
/// </summary>
public class WeddingRoomCreateHint : Hint
{
    public RoomListInfo roomInfo;

    /// <summary>
    /// The hint is the couple's own: shown whatever the setting.
    /// </summary>
    public bool add;

    public WeddingRoomCreateHint(RoomListInfo roomInfo, bool add)
    {
        this.roomInfo = roomInfo;
        this.add = add;
    }

    public override string panelPath
    {
        get { return UIPath.CreateWeddingRoomHintPanel; }
    }

    public override void Show()
    {
        if (roomInfo == null)
        {
            return;
        }
        if (!add && !GameSetting.GetBooleanSetting(GameSetting.SettingType.Setting_Game_Marrypromp, Const.UserId))
        {
            // Not opened: HintProxy moves on to the next hint.
            return;
        }
        base.Show();
    }

    protected override void OpenPanel(System.Action<UnityEngine.GameObject> opened)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(panelPath, new UIData<RoomListInfo>(roomInfo), opened);
    }
}
