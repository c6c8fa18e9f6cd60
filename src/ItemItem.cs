using System;
using System.Collections;
using UnityEngine;

public class ItemItemVO : WrapVo
{
    public ulong insId;
    /// <summary>
    /// The cell that buys more bag room, in place of an item.
    /// </summary>
    public bool bAddSlot;
    public string name = string.Empty;
    public string lv = string.Empty;
    public string icon = string.Empty;
    public string rarity = string.Empty;
    /// <summary>
    /// The count, the time left, or a chip's count against what making its item takes.
    /// </summary>
    public string infoValue = string.Empty;
    /// <summary>
    /// The state tag's sprite (e.g. new) and text; empty for none.
    /// </summary>
    public string state = string.Empty;
    public string stateValue = string.Empty;
    public string btnSprite = string.Empty;
    /// <summary>
    /// The texts of the row's two action buttons; an empty second text hides its button.
    /// </summary>
    public string opValue1 = string.Empty;
    public string opValue2 = string.Empty;
    /// <summary>
    /// The sprite of the limit mark of an item that goes at the end of a day, week or month.
    /// </summary>
    public string label1Sprite = string.Empty;
    /// <summary>
    /// The sprite over an expired item.
    /// </summary>
    public string tagSprite = string.Empty;
    /// <summary>
    /// Tried on now.
    /// </summary>
    public bool bOn;
    public bool selected;
    public bool bCloth;
    public bool bChip;
    public bool bCanDelete;
    /// <summary>
    /// The item's files are not on the device yet.
    /// </summary>
    public bool downLoadable;
}

/// <summary>
/// A row of the bag: one item. Its root keeps the row's position and item in UserData.datas
/// ("index", "insId"), which its buttons report; the panel that owns the list hooks the row's
/// taps to its own callbacks. The download mark asks for the item's files.
/// </summary>
public class ItemItem : WrapItem
{
    public static Action<Hashtable> Action_HintDownLoad;

    /// <summary>
    /// Everything of an item cell; hidden on the buy-room cell.
    /// </summary>
    public GameObject content;
    public GameObject addSlot;
    public UITexture icon;
    public UISprite rarity;
    public UILabel namex;
    public UILabel lv;
    public UILabel info;
    public UISprite state;
    public UILabel stateLabel;
    /// <summary>
    /// The mark of an item tried on.
    /// </summary>
    public GameObject on;
    public GameObject selected;
    public GameObject chip;
    public UISprite op1;
    public UILabel op1Label;
    public GameObject op2;
    public UILabel op2Label;
    public GameObject deleteBtn;
    public UISprite label1;
    public UISprite tag;
    public GameObject download;

    public override void InitX()
    {
        UIEventListener.Get(download).onClick = delegate(GameObject go)
        {
            if (Action_HintDownLoad != null)
            {
                Action_HintDownLoad(UserData.Get(root).datas);
            }
        };
    }

    public override void SetItem(WrapVo vo_)
    {
        ItemItemVO vo = vo_ as ItemItemVO;
        if (vo == null)
        {
            return;
        }
        Hashtable datas = UserData.Get(root).datas;
        datas["index"] = vo.index;
        datas["insId"] = vo.insId;

        addSlot.SetActive(vo.bAddSlot);
        content.SetActive(!vo.bAddSlot);
        if (vo.bAddSlot)
        {
            return;
        }
        UISetUITexturePath.Get(icon.gameObject).SetPath(vo.icon);
        rarity.spriteName = vo.rarity;
        namex.text = vo.name;
        lv.text = vo.lv;
        info.text = vo.infoValue;
        state.gameObject.SetActive(!string.IsNullOrEmpty(vo.state));
        state.spriteName = vo.state;
        stateLabel.text = vo.stateValue;
        on.SetActive(vo.bOn);
        chip.SetActive(vo.bChip);
        op1.spriteName = vo.btnSprite;
        op1Label.text = vo.opValue1;
        op2.SetActive(!string.IsNullOrEmpty(vo.opValue2));
        op2Label.text = vo.opValue2;
        deleteBtn.SetActive(vo.bCanDelete);
        label1.gameObject.SetActive(!string.IsNullOrEmpty(vo.label1Sprite));
        label1.spriteName = vo.label1Sprite;
        tag.gameObject.SetActive(!string.IsNullOrEmpty(vo.tagSprite));
        tag.spriteName = vo.tagSprite;
        download.SetActive(vo.downLoadable);
        SelectX(vo.selected);
    }

    public override void SelectX(bool isSelected)
    {
        selected.SetActive(isSelected);
    }

    /// <summary>
    /// Shows a new count or time left.
    /// </summary>
    public void SetQuantity(string quantity)
    {
        info.text = quantity;
    }
}
