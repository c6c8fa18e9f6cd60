using SDO;

/// <summary>
/// One role in the room: its public info (from RoleManager's cache), its place in the room as the
/// server sent it (generalInfo: ready state, team, game means, host; detailInfo: seat, mount), its
/// guild and its lover.
/// </summary>
public class RoleRoomDetail
{
    public PlayerPublicInfo player;
    public RoleRoomGeneralInfo generalInfo = new RoleRoomGeneralInfo();
    public RoleRoomDetailInfo detailInfo;
    public RoleGuildInfo guildInfo;
    public RoleLoverInfo loverInfo;

    /// <summary>
    /// The role's id, from its room info or else its public info.
    /// </summary>
    public long RoleId
    {
        get
        {
            if (generalInfo != null && generalInfo.nRoleID != 0)
            {
                return generalInfo.nRoleID;
            }
            return player != null ? player.RoleID : 0;
        }
    }

    /// <summary>
    /// The role hosts the room (generalInfo.bIsHost).
    /// </summary>
    public bool isHost
    {
        get { return generalInfo != null && generalInfo.bIsHost; }
        set
        {
            if (generalInfo == null)
            {
                generalInfo = new RoleRoomGeneralInfo();
            }
            generalInfo.bIsHost = value;
        }
    }

    /// <summary>
    /// Takes the server's record of the role in the room; the general part replaces generalInfo.
    /// </summary>
    public void setDetailInfo(RoleRoomDetailInfo info)
    {
        if (info == null)
        {
            return;
        }
        detailInfo = info;
        if (info.stRoleRoomGeneralInfo != null)
        {
            generalInfo = info.stRoleRoomGeneralInfo;
        }
    }
}
