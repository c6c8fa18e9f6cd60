using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Beside a role's profile: keeps the role the profile shows (RoleManager hands it to every part
/// of the panel through SetRoleInfo) and loads that role's outfit for the view's model.
/// </summary>
public class RoleInfoProxy : BaseProxy<IRoleInfoProxy>
{
    PlayerPublicInfo m_Role;

    void SetRoleInfo(PlayerPublicInfo info)
    {
        m_Role = info;
    }

    /// <summary>
    /// Asks the server for the shown role's outfit and dresses the view's model in it.
    /// </summary>
    public void GetAvatarInfo()
    {
        StartCoroutine(LoadAvatar());
    }

    IEnumerator LoadAvatar()
    {
        // The view asks as soon as it has the role, before this proxy has been handed the same
        // role; a frame later it has.
        yield return null;
        if (m_Role == null)
        {
            yield break;
        }
        long roleId = m_Role.RoleID;
        RefData<List<uint>> avatars = new RefData<List<uint>>();
        yield return StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetRoleAvatarInfo(roleId, avatars));
        if (avatars.data != null && m_Role != null && m_Role.RoleID == roleId && view != null)
        {
            view.SetAvatar(avatars.data);
        }
    }
}
