using SDO;
using UnityEngine;

/// <summary>
/// The small chat box of the main screens: it shows the latest chat line and opens the full chat
/// on a tap. Its static helpers write the rich-text code of a chat's names and links, which every
/// chat view shares.
/// </summary>
public class ChatBoxControl : ObserverMonoBehaviour
{
    public UILabel lastChatLabel;

    void Start()
    {
        observer.Add<ChatVO>(SingletonMonoBehaviour<ChatManager>.instance.OnGotNewMessageAction, ShowChat);
        ChatVO[] last = SingletonMonoBehaviour<ChatManager>.instance.GetAllChats(1);
        if (last.Length > 0)
        {
            ShowChat(last[0]);
        }
    }

    void ShowChat(ChatVO chat)
    {
        if (lastChatLabel != null && chat != null)
        {
            string name = chat.isSystem ? Singleton<StringTableReader>.instance.GetItem("System") : chat.roleName;
            lastChatLabel.text = string.Format("{0}: {1}", name, RichTextFormat.IgnoreBBCodeColor(chat.message));
        }
    }

    void OnClick()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.ChatPanel);
    }

    /// <summary>
    /// The link data that opens the role's information: the sender's, or with desc the role the
    /// chat was said to (e.g. "0*10001").
    /// </summary>
    public static string GetRoleUrl(ChatVO chat, bool desc = false)
    {
        return (int)ChatLinkType.RoleInfo + "*" + (desc ? chat.DestId : chat.RoleId);
    }

    /// <summary>
    /// The sender's (or with desc the receiver's) VIP mark and name, the name linked to the role.
    /// </summary>
    public static string GetRoleNameCode(ChatVO chat, bool desc = false)
    {
        long roleId = desc ? chat.DestId : chat.RoleId;
        PlayerPublicInfo info = SingletonMonoBehaviour<RoleManager>.instance.GetRoleInfoInCache(roleId);
        int vipLevel = info != null ? info.VipLevel : 0;
        return GetVipImageCode(vipLevel, RoleType.Role) + (desc ? GetChatDestRoleNameUrl(chat) : GetChatRoleNameUrl(chat));
    }

    /// <summary>
    /// The sender's name linked to its information.
    /// </summary>
    public static string GetChatRoleNameUrl(ChatVO chat)
    {
        return string.Format("[t=url:{0}]{1}[/t]", GetRoleUrl(chat), RoleName(chat.RoleId, chat.roleName));
    }

    /// <summary>
    /// The name of the role the chat was said to, linked to its information.
    /// </summary>
    public static string GetChatDestRoleNameUrl(ChatVO chat)
    {
        return string.Format("[t=url:{0}]{1}[/t]", GetRoleUrl(chat, true), RoleName(chat.DestId, chat.destRoleName));
    }

    /// <summary>
    /// The VIP mark put before a name: the picture of the VIP level, none below level 1 or for a
    /// game character.
    /// </summary>
    public static string GetVipImageCode(int vipLevel, RoleType roleType)
    {
        if (vipLevel <= 0 || roleType == RoleType.Npc || roleType == RoleType.AINpc)
        {
            return string.Empty;
        }
        return string.Format("[img=vip{0}][/img]", vipLevel);
    }

    /// <summary>
    /// The name the chat came with, else the friend's or cached role's, else the id.
    /// </summary>
    static string RoleName(long roleId, string known)
    {
        if (!string.IsNullOrEmpty(known))
        {
            return known;
        }
        string nick = SingletonMonoBehaviour<FriendManager>.instance.GetFriendNickName(roleId);
        if (!string.IsNullOrEmpty(nick))
        {
            return nick;
        }
        PlayerPublicInfo info = SingletonMonoBehaviour<RoleManager>.instance.GetRoleInfoInCache(roleId);
        return info != null ? info.Nick : roleId.ToString();
    }
}
