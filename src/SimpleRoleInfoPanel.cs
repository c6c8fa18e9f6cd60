using SDO;
using UnityEngine;

/// <summary>
/// A role in short, opened beside where it was tapped: head photo, name, level and gender, with
/// buttons to chat with it, to ask it to be a friend (telling the server where the player found
/// it, SetSource) and to open its full profile. A bottle friend is shown without its name or
/// profile, as bottles are anonymous.
/// </summary>
public class SimpleRoleInfoPanel : BaseDialogPanel
{
    public UILabel nameLabel;
    public UILabel levelLabel;
    public UISprite genderSprite;
    public UITexture photo;
    public UIButton chatBtn;
    public UIButton addFriendBtn;
    public UIButton infoBtn;

    long m_RoleId;
    SourceChannel m_Source = SourceChannel.SC_NONE;

    protected override void Awake()
    {
        base.Awake();
        EventDelegate.Add(chatBtn.onClick, OnChat);
        EventDelegate.Add(addFriendBtn.onClick, OnAddFriend);
        EventDelegate.Add(infoBtn.onClick, OnInfo);
    }

    /// <summary>
    /// Where the role was found (the friend list, a leaderboard ...), sent with a friend request.
    /// </summary>
    public void SetSource(SourceChannel source)
    {
        m_Source = source;
    }

    public void SetRoleInfo(PlayerPublicInfo info)
    {
        if (info == null)
        {
            return;
        }
        m_RoleId = info.RoleID;
        Utility.Show(nameLabel.gameObject);
        nameLabel.text = info.Nick;
        levelLabel.text = "LV." + info.Level;
        ShowPhoto(info.Gender, info.VipLevel);

        bool me = SingletonMonoBehaviour<RoleManager>.instance.IsMe(m_RoleId);
        bool friend = SingletonMonoBehaviour<FriendManager>.instance.isFriend(m_RoleId);
        Utility.Show(chatBtn.gameObject, !me);
        Utility.Show(addFriendBtn.gameObject, !me && !friend);
        Utility.Show(infoBtn.gameObject);
    }

    public void SetRoleInfo(BottleFriendVO friend)
    {
        if (friend == null)
        {
            return;
        }
        m_RoleId = friend.RoleId;
        Utility.Hide(nameLabel.gameObject);
        levelLabel.text = friend.level > 0 ? "LV." + friend.level : string.Empty;
        ShowPhoto(friend.gender, 0);
        Utility.Show(chatBtn.gameObject);
        Utility.Show(addFriendBtn.gameObject, !SingletonMonoBehaviour<FriendManager>.instance.isFriend(m_RoleId));
        Utility.Hide(infoBtn.gameObject);
    }

    void ShowPhoto(uint gender, int vipLevel)
    {
        genderSprite.spriteName = gender == GenderPolicy.FEMALE ? "girl" : "boy";
        UISetUITexturePath.Get(photo.gameObject).SetPath(RoleManager.HeadPhotoUrl((Gender)gender, 0u));
        VipPhotoBridge.Get(photo.gameObject).VipLevel = vipLevel;
    }

    void OnChat()
    {
        SingletonMonoBehaviour<FriendManager>.instance.OpenPrivateChat(m_RoleId);
        Close();
    }

    void OnAddFriend()
    {
        SingletonMonoBehaviour<FriendManager>.instance.AddFriend(m_RoleId, m_Source);
        Close();
    }

    void OnInfo()
    {
        SingletonMonoBehaviour<RoleManager>.instance.ShowPlayerInfo(m_RoleId);
        Close();
    }
}
