/*
 * Shows one avatar rental entry with name, icon, rarity, up to two rental prices and a delete
 * button. Initxxx adds a UserData to the delete button and binds its click to the owner's Deletex
 * callback, so it must run before SetItem, which writes the row index and item id into that
 * UserData. Prices are bound by clearing both slots and then filling them from the price
 * dictionary in enumeration order.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RentAvatarItemVo : WrapVo
{
    public UInt32 iItemId;
    public string name;
    public string rarity;
    public string icon;
    /// <summary>
    /// Starts empty, so a row shows no price until entries are added.
    /// </summary>
    public Dictionary<SDO.AssetType, int> rentPrices = new Dictionary<SDO.AssetType, int>();
    public bool bDeteleable = true;
    public bool bSelectable;
}

public class RentAvatarItem : WrapItem
{
    public UISprite rarity;
    public UILabel namex;
    public UITexture icon;
    public UISprite delete;
    public UISprite[] moneyTypes = new UISprite[2];
    public UILabel[] moneyValues = new UILabel[2];

    public void Initxxx(Action<Hashtable> Deletex)
    {
        // 删除
        this.delete.gameObject.AddComponent<UserData>();
        // Deletex receives the delete button's dictionary holding the index and id written by
        // SetItem.
        UIEventListener.Get(this.delete.gameObject).onClick = (go) =>
        {
            UserData ud = go.GetComponent<UserData>();
            if (ud != null)
            {
                if (null != Deletex)
                {
                    Deletex(ud.datas);
                }
            }
        };
    }

    public override void SetItem(WrapVo vo_)
    {
        RentAvatarItemVo vo = vo_ as RentAvatarItemVo;
        if (null == vo)
        {
            return;
        }

        this.namex.text = vo.name;
        NGUIUtil.SetUITexturePath(this.icon, vo.icon);

        // 清空金钱
        for (int i = 0; i < this.moneyTypes.Length && i < this.moneyValues.Length; ++i)
        {
            // Both price slots are hidden first so a reused row shows no stale price.
            if (null != this.moneyTypes[i])
            {
                this.moneyTypes[i].gameObject.SetActive(false);
            }

            if (null != this.moneyValues[i])
            {
                this.moneyValues[i].gameObject.SetActive(false);
            }
        }

        // 金钱绑定
        if (null != vo.rentPrices)
        {
            // A price of zero or less keeps its slot hidden but still uses it; a null slot is
            // skipped without advancing idx, so every later price is skipped too.
            int idx = 0;
            foreach (KeyValuePair<SDO.AssetType, int> price in vo.rentPrices)
            {
                if (idx >= this.moneyTypes.Length)
                {
                    break;
                }

                if (this.moneyTypes[idx] == null || this.moneyValues[idx] == null)
                {
                    continue;
                }

                string sprite = TopMenuUI.GetAssetSpriteName(price.Key);
                this.moneyTypes[idx].gameObject.SetActive(price.Value > 0);
                this.moneyValues[idx].gameObject.SetActive(price.Value > 0);
                this.moneyTypes[idx].spriteName = sprite;
                // Scale is preserved around MakePixelPerfect so only the sprite's size follows the
                // new image.
                Vector3 old = this.moneyTypes[idx].transform.localScale;
                this.moneyTypes[idx].MakePixelPerfect();
                this.moneyTypes[idx].transform.localScale = old;
                this.moneyValues[idx].text = price.Value.ToString();

                ++idx;
            }
        }

        // 删除处理
        UserData ud = this.delete.gameObject.GetComponent<UserData>();
        ud.datas["index"] = vo.index;
        ud.datas["id"] = vo.iItemId;

        // 品质东西
        this.rarity.spriteName = vo.rarity;
        // The item id is also kept on the rarity sprite's object.
        ud = UserData.Get(this.rarity.gameObject);
        ud.obj = vo.iItemId;

        this.delete.gameObject.SetActive(vo.bDeteleable);
    }
}
