/// <summary>
/// The entries of the menu opened on a guild member.
/// </summary>
public enum MemberInteractiveType
{
    Chat = 0,
    AddFriend = 1,
    InviteTeam = 2,
    ViewInfo = 3,
    Promotion = 4,
    Demotion = 5,
    Conferring = 6,
    Dismissal = 7,
    Expel = 8,
    TransferMaster = 9,
}
