using SDO;
using UnityEngine;

/// <summary>
/// The basic part of a role's profile: name, id, level, VIP level, gender and head photo, the
/// lover's name (or none), and the coins the server told of the role.
/// </summary>
public class BaseRoleInfoPanel : MonoBehaviour
{
    public UILabel nameLabel;
    public UILabel idLabel;
    public UILabel levelLabel;
    public UILabel vipLabel;
    public UISprite genderSprite;
    public UITexture photo;
    public UILabel loverLabel;
    public UILabel coinLabel;

    public void SetRole(PlayerPublicInfo role)
    {
        if (role == null)
        {
            return;
        }
        nameLabel.text = role.Nick;
        idLabel.text = role.RoleID.ToString();
        levelLabel.text = "LV." + role.Level;
        vipLabel.text = "V" + role.VipLevel;
        genderSprite.spriteName = role.Gender == GenderPolicy.FEMALE ? "girl" : "boy";
        UISetUITexturePath.Get(photo.gameObject).SetPath(RoleManager.HeadPhotoUrl((Gender)role.Gender, 0u));
        VipPhotoBridge.Get(photo.gameObject).VipLevel = role.VipLevel;
    }

    /// <summary>
    /// Writes the lover's name, or the "no lover" text when the role has none.
    /// </summary>
    public void SetLoverInfo(LoverVO lover)
    {
        if (lover == null)
        {
            loverLabel.text = Singleton<StringTableReader>.instance.GetItem("not_lover");
            return;
        }
        string name = lover.NickName;
        if (string.IsNullOrEmpty(name))
        {
            PlayerPublicInfo info = SingletonMonoBehaviour<RoleManager>.instance.GetRoleInfoInCache(lover.RoleId);
            name = info != null ? info.Nick : lover.RoleId.ToString();
        }
        loverLabel.text = name;
    }

    public void SetPrivateRole(PlayerPrivateInfo info)
    {
        if (info != null)
        {
            coinLabel.text = info.GCoin.ToString();
        }
    }
}
