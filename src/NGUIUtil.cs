using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills widgets with a role's name, photo, level, gender and VIP badge, looked up by role id
/// (from RoleManager's cache, else from the server), and textures by path. A widget whose role is
/// still loading keeps only its latest request: a new Set on it, or CancleLoading, drops the older
/// one, so a reused list row never shows the data of the role it showed before.
/// </summary>
public static class NGUIUtil
{
    // The latest role request of each widget object; a finished request whose ticket is no longer
    // the object's is dropped.
    static readonly Dictionary<GameObject, int> s_Pending = new Dictionary<GameObject, int>();
    static int s_LastTicket;

    /// <summary>
    /// Drops the role request waiting to fill the object.
    /// </summary>
    public static void CancleLoading(GameObject go)
    {
        if (go != null)
        {
            s_Pending.Remove(go);
        }
    }

    /// <summary>
    /// Shows the texture at the path (under Resources, or a downloaded one) on the widget.
    /// </summary>
    public static UISetUITexturePath SetUITexturePath(UITexture tex, string path)
    {
        if (tex == null)
        {
            return null;
        }
        CancleLoading(tex.gameObject);
        UISetUITexturePath setter = UISetUITexturePath.Get(tex.gameObject);
        setter.SetPath(path);
        return setter;
    }

    /// <summary>
    /// Shows the role's name: with useFriendNick the name the player gave that friend when there
    /// is one, else the role's own nickname. loadingText is shown until the name has arrived.
    /// </summary>
    public static void SetRoleName(UILabel label, long roleId, string loadingText = "", bool useFriendNick = false)
    {
        if (label == null)
        {
            return;
        }
        CancleLoading(label.gameObject);
        if (useFriendNick)
        {
            string nick = SingletonMonoBehaviour<FriendManager>.instance.GetFriendNickName(roleId);
            if (!string.IsNullOrEmpty(nick))
            {
                label.text = nick;
                return;
            }
        }
        label.text = loadingText ?? string.Empty;
        LoadRole(label.gameObject, roleId, (info) =>
        {
            label.text = info.Nick;
        });
    }

    /// <summary>
    /// Shows the role's head photo, framed for its VIP level.
    /// </summary>
    public static void SetRolePhotoIcon(UITexture tex, long roleId)
    {
        if (tex == null)
        {
            return;
        }
        CancleLoading(tex.gameObject);
        LoadRole(tex.gameObject, roleId, (info) =>
        {
            SDO.Gender gender = (SDO.Gender)info.Gender;
            string url = RoleManager.HeadPhotoUrl(gender, (int)info.publicInfo.stHeadPic.headID, (int)info.publicInfo.stHeadPic.headType);
            UISetUITexturePath.Get(tex.gameObject).SetPath(url);
            VipPhotoBridge.Get(tex.gameObject).VipLevel = info.VipLevel;
        });
    }

    /// <summary>
    /// Shows the role's level.
    /// </summary>
    public static void SetRoleLevel(UILabel label, long roleId)
    {
        if (label == null)
        {
            return;
        }
        CancleLoading(label.gameObject);
        label.text = string.Empty;
        LoadRole(label.gameObject, roleId, (info) =>
        {
            label.text = info.publicInfo.nLevel.ToString();
        });
    }

    /// <summary>
    /// Shows boySprite or girlSprite by the role's gender.
    /// </summary>
    public static void SetRoleGender(UISprite sprite, long roleId, string boySprite, string girlSprite)
    {
        if (sprite == null)
        {
            return;
        }
        CancleLoading(sprite.gameObject);
        LoadRole(sprite.gameObject, roleId, (info) =>
        {
            sprite.spriteName = (SDO.Gender)info.Gender == SDO.Gender.Gender_Male ? boySprite : girlSprite;
        });
    }

    /// <summary>
    /// Shows the badge of the role's VIP level ("VIP" and the level); hidden for level 0.
    /// </summary>
    public static void SetVipSprite(UISprite sprite, long roleId)
    {
        if (sprite == null)
        {
            return;
        }
        CancleLoading(sprite.gameObject);
        sprite.gameObject.SetActive(false);
        LoadRole(sprite.gameObject, roleId, (info) =>
        {
            sprite.gameObject.SetActive(info.VipLevel > 0);
            if (info.VipLevel > 0)
            {
                sprite.spriteName = "VIP" + info.VipLevel;
            }
        });
    }

    /// <summary>
    /// Calls back with the role's information, or with null when the server has none.
    /// </summary>
    public static void SetRoleInfo(long roleId, Action<PlayerPublicInfo> callback)
    {
        PlayerPublicInfo cached = SingletonMonoBehaviour<RoleManager>.instance.GetRoleInfoInCache(roleId);
        if (cached != null)
        {
            callback(cached);
            return;
        }
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(RequestRole(roleId, callback));
    }

    /// <summary>
    /// Fills the object from the role's information: at once when it is cached, else when it
    /// arrives, unless a later request on the object or CancleLoading replaced this one (or the
    /// object was destroyed meanwhile).
    /// </summary>
    static void LoadRole(GameObject go, long roleId, Action<PlayerPublicInfo> fill)
    {
        PlayerPublicInfo cached = SingletonMonoBehaviour<RoleManager>.instance.GetRoleInfoInCache(roleId);
        if (cached != null)
        {
            fill(cached);
            return;
        }
        int ticket = ++s_LastTicket;
        s_Pending[go] = ticket;
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(RequestRole(roleId, (info) =>
        {
            int current;
            if (!s_Pending.TryGetValue(go, out current) || current != ticket)
            {
                return;
            }
            s_Pending.Remove(go);
            if (go != null && info != null)
            {
                fill(info);
            }
        }));
    }

    static IEnumerator RequestRole(long roleId, Action<PlayerPublicInfo> done)
    {
        RefData<PlayerPublicInfo> refData = new RefData<PlayerPublicInfo>();
        yield return SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetRolePublicInfo(roleId, refData));
        done(refData.data);
    }
}
