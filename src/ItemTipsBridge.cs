using System;
using UnityEngine;

/// <summary>
/// Shows an item's tips while its widget is held or hovered, and hides them when it is let go. The
/// item is the object's UserData.obj: an item id, or with m_BagItem the instance id of an item in
/// the bag. The tips are placed beside m_RegardObject (the object itself when unset).
/// </summary>
public class ItemTipsBridge : MonoBehaviour
{
    public static Action<Transform, uint, TipsConfigView, bool> Action_ItemTips;
    public static Action<Transform, ulong, bool, bool> Action_BagItemTips;

    public bool m_BagItem;
    public bool m_NormalView = true;
    public bool m_AvatarView;
    public GameObject m_RegardObject;

    private bool m_Showing;

    /// <summary>
    /// The object's bridge, added when it has none.
    /// </summary>
    public static ItemTipsBridge Get(GameObject go)
    {
        ItemTipsBridge bridge = go.GetComponent<ItemTipsBridge>();
        if (bridge == null)
        {
            bridge = go.AddComponent<ItemTipsBridge>();
        }
        return bridge;
    }

    void OnTooltip(bool show)
    {
        UserData data = GetComponent<UserData>();
        if (data == null || data.obj == null)
        {
            return;
        }
        m_Showing = show;
        Transform target = m_RegardObject != null ? m_RegardObject.transform : transform;
        if (m_BagItem)
        {
            if (Action_BagItemTips != null)
            {
                Action_BagItemTips(target, Convert.ToUInt64(data.obj), m_AvatarView, show);
            }
        }
        else if (Action_ItemTips != null)
        {
            TipsConfigView view = new TipsConfigView();
            view.normalView = m_NormalView;
            view.avatarView = m_AvatarView;
            Action_ItemTips(target, Convert.ToUInt32(data.obj), view, show);
        }
    }

    /// <summary>
    /// Tips shown for a widget that goes away are hidden with it.
    /// </summary>
    void OnDisable()
    {
        if (m_Showing)
        {
            OnTooltip(false);
        }
    }
}
