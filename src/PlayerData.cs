using SDO;

/// <summary>
/// One role's data on the client: its public and its private information. RoleManager keeps the
/// local role's as myPlayerData.
/// </summary>
public class PlayerData
{
    public PlayerPublicInfo publicInfo = new PlayerPublicInfo();
    public PlayerPrivateInfo privateInfo = new PlayerPrivateInfo();

    /// <summary>
    /// Fills dest (made when null) from the server's public record of a role: the record itself,
    /// and the id, name and gender kept beside it. The outfit, skills and effects of dest stay.
    /// </summary>
    public static void ParsePublicInfo(RolePublicInfo src, ref PlayerPublicInfo dest)
    {
        if (dest == null)
        {
            dest = new PlayerPublicInfo();
        }
        if (src == null)
        {
            return;
        }
        dest.publicInfo = src;
        dest.RoleID = src.nRoleID;
        dest.Nick = src.szRoleName ?? string.Empty;
        dest.Gender = (uint)src.gender;
    }

    /// <summary>
    /// Fills dest (made when null) from the server's private record of a role.
    /// </summary>
    public static void ParsePrivateInfo(RolePrivateInfo src, ref PlayerPrivateInfo dest)
    {
        if (dest == null)
        {
            dest = new PlayerPrivateInfo();
        }
        if (src == null)
        {
            return;
        }
        dest.privateInfo = src;
    }
}
