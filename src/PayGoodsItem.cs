/*
 * Shows one goods entry in a purchase list: name, icon, rarity, up to two prices, a delete button,
 * and either a quantity stepper or a group of time buttons. Initxxx binds the buttons to callbacks
 * supplied by the owner and must run before SetItem, which reads a UserData that Initxxx adds to
 * the delete button. SetItem stores the item id on the time group and the rarity sprite, and a
 * quantity on each time button, so the toggle callbacks can read them back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PayGoodsItemVo : WrapVo
{
    public UInt32 iItemId;
	public string name;
	public string rarity;
	public string icon;
    public Dictionary<SDO.AssetType, int> kGoodsPrices;
    public bool bTimeItem;
	public int iSelectedQuantity;
    public bool bDeteleable = true;
    public bool bSelectable;
    public bool bCountChangeable = true;
    /// <summary>
    /// SetItem reads the lengths of times, descs and grays, so all three must be non-null.
    /// </summary>
    public int[] times;
    public string[] descs;
    public bool[] grays;
}

public class PayGoodsItem : WrapItem 
{
	public UISprite rarity;
	public UILabel namex;
	public UITexture icon;
	public UISprite delete;

    public SimpleToggle times;
    public UITable timeTable;

	public GameObject countRoot;
	public UILabel inputCount;
	public UISprite add;
	public UISprite minus;
	public UISprite inputbk;

    public UISprite[] moneyTypes = new UISprite[2];
    public UILabel[] moneyValues = new UILabel[2];

    public UISprite[] timeBtn = new UISprite[4];
    public UILabel[] timeDesc = new UILabel[4];

    /// <summary>
    /// Each callback gets the row index; QuantityChange and PrevQuantityChange also get the item id
    /// and the chosen button's quantity.
    /// </summary>
    public void Initxxx(Action<int, UInt32, int> QuantityChange, Func<int, UInt32, int, bool> PrevQuantityChange, Action<int, int> NumberChanged, Action<Hashtable> Deletex)
    {
        times.Init((go) =>
            {
                // The item id comes from the toggle group's UserData and the quantity from the
                // clicked button's; if either is missing the handler ends silently.
                UserData goUd = this.times.GetComponent<UserData>();
                if (goUd == null)
                {
                    return;
                }

                UserData ud = go.GetComponent<UserData>();
                if (ud == null)
                {
                    return;
                }

                UInt32 itemId = (UInt32)goUd.obj;
                int quantity = (int)ud.obj;

                if (null != QuantityChange)
                {
                    QuantityChange(this.index, itemId, quantity);
                }
            });

        // Consulted before a toggle changes; returns the owner's answer, or false when data or
        // callback is missing.
        this.times.onPrevToggleEvent = (go) =>
            {
                UserData goUd = this.times.GetComponent<UserData>();
                if (goUd == null)
                {
                    return false;
                }

                UserData ud = go.GetComponent<UserData>();
                if (ud == null)
                {
                    return false;
                }

                UInt32 itemId = (UInt32)goUd.obj;
                int quantity = (int)ud.obj;

                if (null != PrevQuantityChange)
                {
                    return PrevQuantityChange(this.index, itemId, quantity);
                }

                return false;
            };

        UIEventListener.Get(add.gameObject).onClick = (go1) =>
            {
                if (null != NumberChanged)
                {
                    NumberChanged(index, 1);
                }
            };

         UIEventListener.Get(minus.gameObject).onClick = (go1) =>
            {
                if (null != NumberChanged)
                {
                    NumberChanged(index, -1);
                }
            };

        // 删除
        this.delete.gameObject.AddComponent<UserData>();
        // The UserData added just above is filled by SetItem with the row index and item id, and
        // the whole dictionary is handed to Deletex.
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
        PayGoodsItemVo vo = vo_ as PayGoodsItemVo;
        if (null == vo)
        {
            return;
        }

        this.namex.text = vo.name;
        NGUIUtil.SetUITexturePath(this.icon, vo.icon);

        // 清空金钱
        for (int i = 0; i < this.moneyTypes.Length && i < this.moneyValues.Length; ++i)
        {
            // Every price slot is hidden first so a price absent from the new data does not stay
            // visible from a reused row.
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
        if (null != vo.kGoodsPrices)
        {
            // Slots fill in the dictionary's enumeration order. A price of zero or less keeps its
            // slot hidden but still uses it. A null slot is skipped without advancing idx, so each
            // later price meets the same slot and is skipped too.
            int idx = 0;
            foreach (KeyValuePair<SDO.AssetType, int> price in vo.kGoodsPrices)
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
                // The scale is saved and restored around MakePixelPerfect so only the sprite's
                // size follows the new currency image.
                Vector3 old = this.moneyTypes[idx].transform.localScale;
                this.moneyTypes[idx].MakePixelPerfect();
                this.moneyTypes[idx].transform.localScale = old;
                this.moneyValues[idx].text = price.Value.ToString();

                ++idx;
            }
        }

        // 购买数量处理
        this.countRoot.SetActive(!vo.bTimeItem);
        this.times.gameObject.SetActive(vo.bTimeItem);
        // Time items pick a preset quantity from the toggle group; other items show it in the
        // count label.
        if (vo.bTimeItem)
        {
            this.times.ToggleButton(vo.iSelectedQuantity);
            UserData.Get(this.times.gameObject).obj = vo.iItemId;
            this.times.m_bSelectable = vo.bSelectable;
        }
        else
        {
            this.inputCount.text = vo.iSelectedQuantity.ToString();
        }

        // bSelectable only switches the rendering of these sprites; bCountChangeable below shows
        // or hides the add and minus objects.
        this.add.enabled = vo.bSelectable;
        this.minus.enabled = vo.bSelectable;
        this.inputbk.enabled = vo.bSelectable;

        this.add.gameObject.SetActive(vo.bCountChangeable);
        this.minus.gameObject.SetActive(vo.bCountChangeable);

        // 删除处理
        UserData ud = this.delete.gameObject.GetComponent<UserData>();
        ud.datas["index"] = vo.index;
        ud.datas["id"] = vo.iItemId;

        // 品质东西
        this.rarity.spriteName = vo.rarity;
        ud = UserData.Get(this.rarity.gameObject);
        ud.obj = vo.iItemId;

        // Each loop stops at the shorter of the data array and the widget array.
        for (int i = 0; i < vo.times.Length && i < this.timeBtn.Length; ++i)
        {
            UserData.Get(this.timeBtn[i].gameObject).obj = vo.times[i];
        }

        for (int i = 0; i < vo.descs.Length && i < this.timeDesc.Length; ++i)
        {
            this.timeDesc[i].text = vo.descs[i];
        }

        int num = 0;
        // num counts visible time buttons: four visible gives padding 3, three or fewer gives 10.
        for (int i = 0; i < vo.grays.Length && i < this.timeBtn.Length; ++i)
        {
            if (!vo.grays[i])
            {
                ++num;
            }
           
           this.timeBtn[i].gameObject.SetActive(!vo.grays[i]);
        }

        this.delete.gameObject.SetActive(vo.bDeteleable);
        if (num > 3)
        {
            this.timeTable.padding.x = 3f;
        }
        else
        {
            this.timeTable.padding.x = 10f;
        }

        // Lays the table out again after buttons were shown, hidden or respaced.
        this.timeTable.Reposition();
    }
}
