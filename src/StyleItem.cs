using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One row of the avatar style list. SetItem writes the row's "index", "id" (the item id) and
/// "insId" (the role's piece of it, 0 for none) into the root's UserData, which a tap on the row
/// hands on.
/// </summary>
public class StyleItem : WrapItem
{
    /// <summary>
    /// The download mark of a row whose files are not on the device was tapped.
    /// </summary>
    public static Action<Hashtable> Action_HintDownLoad;

    public UISprite rarity;
    public UITexture icon;
    public UILabel namex;
    public GameObject selected;
    public GameObject download;
    public UILabel tagx;
    public GameObject lockRoot;
    public UILabel lockInfo1;
    public UILabel lockInfo2;
    public UISprite moneyType1;
    public UILabel moneyValue1;
    public UISprite moneyType2;
    public UILabel moneyValue2;

    public override void InitX()
    {
        UIEventListener.Get(download).onClick = go =>
        {
            if (Action_HintDownLoad != null)
            {
                Action_HintDownLoad(UserData.Get(root).datas);
            }
        };
    }

    public override void SetItem(WrapVo vo_)
    {
        StyleItemVo vo = vo_ as StyleItemVo;
        if (vo == null)
        {
            return;
        }

        UserData data = UserData.Get(root);
        data.datas["index"] = vo.index;
        data.datas["id"] = vo.iItemId;
        data.datas["insId"] = vo.insId;

        rarity.spriteName = vo.rarity;
        UISetUITexturePath.Get(icon.gameObject).SetPath(vo.icon);
        namex.text = vo.name;
        download.SetActive(vo.downLoadable);

        tagx.gameObject.SetActive(!string.IsNullOrEmpty(vo.tagxxx));
        tagx.text = vo.tagxxx;

        lockRoot.SetActive(!string.IsNullOrEmpty(vo.lockInfo1));
        lockInfo1.text = vo.lockInfo1;
        lockInfo2.text = vo.lockInfo2;

        SetPrice(moneyType1, moneyValue1, vo.moneyType[0], vo.moneyValue[0]);
        SetPrice(moneyType2, moneyValue2, vo.moneyType[1], vo.moneyValue[1]);

        SelectX(vo.selected);
    }

    /// <summary>
    /// Marks the item as worn by the role on show.
    /// </summary>
    public override void SelectX(bool select)
    {
        selected.SetActive(select);
    }

    static void SetPrice(UISprite money, UILabel value, string sprite, string amount)
    {
        bool shown = !string.IsNullOrEmpty(amount);
        money.gameObject.SetActive(shown);
        value.gameObject.SetActive(shown);
        money.spriteName = sprite;
        value.text = amount;
    }
}
