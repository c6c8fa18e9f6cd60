/// <summary>
/// The friend panel as FriendProxy drives it: the relations listed, the chat with the chosen
/// friend and the mails.
/// </summary>
public interface IFriendProxy
{
    void AddFriend(RelationVO friend);
    void UpdateFriend(RelationVO friend);
    void DeleteFriend(RelationVO friend);

    /// <summary>
    /// Shows the playmate group, where a chat just opened with a playmate is.
    /// </summary>
    void ShowChatFriend();

    void AddChat(ChatVO chat);
    void ClearChats();

    void ClearMails();
    void AddMail(MailVO mail);
    void ShowMail(MailVO mail);
}
