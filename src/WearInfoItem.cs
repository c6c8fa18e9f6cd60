using System;
using UnityEngine;

public class WearInfoItemVo : WrapVo
{
    public WearAvatarSlot slot;
    /// <summary>
    /// The bag item worn in the slot; 0 for an empty slot.
    /// </summary>
    public ulong instId;
    public string icon = string.Empty;
    public string lv = string.Empty;
    /// <summary>
    /// The slot's background sprite (the rarity of the item worn).
    /// </summary>
    public string bk = string.Empty;
    /// <summary>
    /// The sprite of the body part an empty slot shows.
    /// </summary>
    public string tag = string.Empty;
    public bool selected;
}

/// <summary>
/// One slot of the bag's outfit view. A tap on the slot reports the slot; the detail button of a
/// selected slot that holds an item reports the item.
/// </summary>
public class WearInfoItem : WrapItem
{
    public static Action<WearAvatarSlot> Action_ClickRoot;
    public static Action<ulong> Action_ClickDetail;

    public UITexture icon;
    public UISprite bk;
    public UILabel lv;
    public UISprite tag;
    public GameObject selected;
    public GameObject detail;

    private WearAvatarSlot m_Slot = WearAvatarSlot.None;
    private ulong m_InstId;

    public override void InitX()
    {
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
        {
            if (m_Slot != WearAvatarSlot.None && Action_ClickRoot != null)
            {
                Action_ClickRoot(m_Slot);
            }
        };
        UIEventListener.Get(detail).onClick = delegate(GameObject go)
        {
            if (m_InstId != 0 && Action_ClickDetail != null)
            {
                Action_ClickDetail(m_InstId);
            }
        };
    }

    public override void SetItem(WrapVo vo_)
    {
        WearInfoItemVo vo = vo_ as WearInfoItemVo;
        if (vo == null)
        {
            return;
        }
        m_Slot = vo.slot;
        m_InstId = vo.instId;
        bool empty = vo.instId == 0;
        icon.gameObject.SetActive(!empty);
        if (!empty)
        {
            UISetUITexturePath.Get(icon.gameObject).SetPath(vo.icon);
        }
        bk.spriteName = vo.bk;
        lv.text = vo.lv;
        tag.gameObject.SetActive(empty);
        tag.spriteName = vo.tag;
        SelectX(vo.selected);
    }

    public override void SelectX(bool isSelected)
    {
        selected.SetActive(isSelected);
        detail.SetActive(isSelected && m_InstId != 0);
    }
}
