/// <summary>
/// What a link in a chat line leads to: the first number of the link's data, before the '*'
/// (e.g. "0*10001" is role 10001, "8*35" red packet 35).
/// </summary>
public enum ChatLinkType
{
    RoleInfo = 0,
    Record = 1,
    RedPacket = 8,
}
