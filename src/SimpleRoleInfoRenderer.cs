using SDO;
using UnityEngine;

/// <summary>
/// Fills a row that shows a role in short, as the search results list it: head photo, name,
/// gender and level, the photo opening the role's information and the add button asking the role
/// to be a friend (hidden for the player and for friends).
/// </summary>
public static class SimpleRoleInfoRenderer
{
    public static void FriendItemRenderHandler(GameObject go, PlayerPublicInfo info)
    {
        long roleId = info.RoleID;

        UILabel roleName = go.GetComponentInChildrenByName<UILabel>("RoleName");
        roleName.text = info.Nick;

        UILabel level = go.GetComponentInChildrenByName<UILabel>("Level");
        level.text = "LV." + info.Level;

        UISprite gender = go.GetComponentInChildrenByName<UISprite>("Gender");
        gender.spriteName = info.Gender == GenderPolicy.FEMALE ? "girl" : "boy";

        UITexture photo = go.GetComponentInChildrenByName<UITexture>("Photo");
        UISetUITexturePath.Get(photo.gameObject).SetPath(RoleManager.HeadPhotoUrl((Gender)info.Gender, 0u));
        VipPhotoBridge.Get(photo.gameObject).VipLevel = info.VipLevel;
        UIEventListener.Get(photo.gameObject).onClick = obj =>
        {
            SingletonMonoBehaviour<RoleManager>.instance.ShowSimplePlayerInfo(roleId);
        };

        UIButton addBtn = go.GetComponentInChildrenByName<UIButton>("AddBtn");
        if (SingletonMonoBehaviour<RoleManager>.instance.IsMe(roleId) || SingletonMonoBehaviour<FriendManager>.instance.isFriend(roleId))
        {
            Utility.Hide(addBtn.gameObject);
        }
        else
        {
            Utility.Show(addBtn.gameObject);
            EventDelegate.Set(addBtn.onClick, () =>
            {
                SingletonMonoBehaviour<FriendManager>.instance.AddFriend(roleId, SourceChannel.SC_NONE);
            });
        }
    }
}
