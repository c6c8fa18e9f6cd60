using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One row of a store's goods list. SetItem writes the row's "index" and "id" (the item id) into
/// the root's UserData, which the panel's handlers of the row's buttons hand on.
/// </summary>
public class GoodsItem : WrapItem
{
    /// <summary>
    /// The download mark of a row whose files are not on the device was tapped.
    /// </summary>
    public static Action<Hashtable> Action_HintDownLoad;

    public UISprite rarity;
    public UITexture icon;
    public UILabel namex;
    public UILabel lv;
    public UILabel count;
    public UISprite moneyType1;
    public UILabel value1;
    public UISprite moneyType2;
    public UILabel value2;
    public GameObject selected;
    public GameObject tryOn;
    public GameObject chip;
    public GameObject download;
    public GameObject markLight;
    public UISprite state;
    public UILabel stateValue;
    public UISprite tagx;
    public GameObject lockRoot;
    public UILabel lockDesc1;
    public UILabel lockDesc2;
    public UILabel lockDesc3;
    public UISprite addCart;
    public UISprite buy;
    public UILabel buyTitle;

    private bool m_AddAble;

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
        GoodsItemVO vo = vo_ as GoodsItemVO;
        if (vo == null)
        {
            return;
        }

        UserData data = UserData.Get(root);
        data.datas["index"] = vo.index;
        data.datas["id"] = vo.iItemId;

        rarity.spriteName = vo.rarity;
        UISetUITexturePath.Get(icon.gameObject).SetPath(vo.icon);
        namex.text = vo.name;
        namex.color = vo.nameColor;
        namex.effectColor = vo.nameEffectColor;
        SetText(lv, vo.lv);
        SetText(count, vo.count);
        SetPrice(moneyType1, value1, vo.moneyType1, vo.value1);
        SetPrice(moneyType2, value2, vo.moneyType2, vo.value2);
        buyTitle.text = vo.buyTitle;

        chip.SetActive(vo.bChip);
        download.SetActive(vo.downLoadable);
        markLight.SetActive(vo.markLight);

        state.gameObject.SetActive(!string.IsNullOrEmpty(vo.state));
        state.spriteName = vo.state;
        stateValue.text = vo.stateValue;

        tagx.gameObject.SetActive(!string.IsNullOrEmpty(vo.tagSprite));
        tagx.spriteName = vo.tagSprite;

        lockRoot.SetActive(!string.IsNullOrEmpty(vo.lockDesc1) || !string.IsNullOrEmpty(vo.lockDesc3));
        SetText(lockDesc1, vo.lockDesc1);
        SetText(lockDesc2, vo.lockDesc2);
        SetText(lockDesc3, vo.lockDesc3);

        SetTryOn(vo.bTryOn);
        SetSelect(vo.selected, vo.addAble);
    }

    public override void SelectX(bool select)
    {
        SetSelect(select, m_AddAble);
    }

    /// <summary>
    /// Marks the row selected; a selected row that can go in the cart shows the add-to-cart
    /// button.
    /// </summary>
    public void SetSelect(bool select, bool addAble)
    {
        m_AddAble = addAble;
        selected.SetActive(select);
        addCart.gameObject.SetActive(select && addAble);
    }

    /// <summary>
    /// Marks the goods as worn by the role on show.
    /// </summary>
    public void SetTryOn(bool tryOnNow)
    {
        tryOn.SetActive(tryOnNow);
    }

    static void SetText(UILabel label, string text)
    {
        label.gameObject.SetActive(!string.IsNullOrEmpty(text));
        label.text = text;
    }

    static void SetPrice(UISprite money, UILabel value, string sprite, string text)
    {
        money.gameObject.SetActive(!string.IsNullOrEmpty(sprite));
        money.spriteName = sprite;
        SetText(value, text);
    }
}
