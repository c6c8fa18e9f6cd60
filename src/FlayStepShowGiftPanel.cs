/*
 * Shows a scrolling list of gift tiers from FlayGameStepTable, reusing five pooled row objects.
 * Awake wraps the first five children of the wrap-content list in GiftInfoUI helpers and sizes the
 * list to the table's entry count. As rows scroll into view, each row's name carries its
 * zero-based index, which picks the table entry (key index + 1) and the pooled helper (index % 5).
 * Each helper shows the tier's big item icon and fills its own nested list with the small items
 * that suit the player's gender, and the tier whose key matches the number passed to InitInfo is
 * drawn highlighted.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SDO;

public class FlayStepShowGiftPanel : BaseDialogPanel
{
    GameObject scrollview;
    public UIWrapContentEx m_activesList;
    Dictionary<int, FlayGameStepGoods> datagoods;
    private Dictionary<int, GiftInfoUI> m_GiftInfoUI = new Dictionary<int, GiftInfoUI>();
    int m_index;

    protected override void Awake()
    {
        base.Awake();
        datagoods = Singleton<FlayGameStepTable>.instance.datagoods;
        // Only five row objects are wrapped, so the list needs at least five children; helpers are
        // keyed 0 to 4 to match index % 5 later.
        for (int i = 0; i < 5; i++)
        {
            GameObject gobj = m_activesList.transform.GetChild(i).gameObject;
            GiftInfoUI info = new GiftInfoUI();
            info.Init(gobj);
            m_GiftInfoUI.Add(i, info);
        }
        m_activesList.SortBasedOnScrollMovement();
        m_activesList.onInitializeItem = OnGoodsItem;
        m_activesList.ResetContent(datagoods.Count, true, false);
    }

    /// <summary>
    /// Stores the tier number to highlight; it is compared with table keys, which start at 1.
    /// </summary>
    public void InitInfo(int Index)
    {
        m_index = Index;
    }
    private void OnGoodsItem(GameObject go, int realIndex, int rowIndex)
    {
        if (null == datagoods)
        {
            return;
        }
        if (realIndex < 0 || rowIndex >= datagoods.Count)
        {
            return;
        }
        // The index is stored in the object name because SetGoodsInfo reads it back from there.
        go.name = realIndex.ToString();
        SetGoodsInfo(go);
    }


    ActVo GetActVoIndex(uint Index)
    {
        return Singleton<ActConfigTable>.instance.GetItem((uint)Index);
    }
    private FlayGameStepGoods GetActivityInfoIndex(int Index)
    {
        if (datagoods.ContainsKey(Index))
        {
            return datagoods[Index];
        }
        else
        {
            return null;
        }
    }

    public void SetGoodsInfo(GameObject go)
    {
        int index = Convert.ToInt32(go.name);
        // Table keys start at 1, so row 0 shows entry 1; a missing key leaves the row as it was.
        FlayGameStepGoods vo = GetActivityInfoIndex(index + 1);
        if (null == vo)
        {
            return;
        }
        // Rows are recycled through five helpers, so row 7 is drawn by helper 7 % 5 = 2.
        if (m_GiftInfoUI.ContainsKey(index % 5))
        {
            m_GiftInfoUI[index % 5].SetInfo(vo, m_index == (index + 1) ? true : false, index + 1);
        }
    }
    public class GiftInfoUI
    {
        public UIWrapContentEx WrapContentEx;
        public UISprite ceng;
        public UISprite bg;
        public UITexture icon;
        public UILabel lblnum;
        private List<ItemBase> m_BigList;
        private List<ItemBase> m_SmallList;
        FlayGameStepGoods m_vo;
        public void Init(GameObject go)
        {
            WrapContentEx = go.transform.Find("Scroll View/Grid").GetComponent<UIWrapContentEx>();
            lblnum = go.transform.Find("pro").GetComponent<UILabel>();
            ceng = go.transform.Find("ceng").GetComponent<UISprite>();
            icon = go.transform.Find("iconsmall").GetComponent<UITexture>();
            bg = go.GetComponent<UISprite>();
        }

        /// <summary>
        /// Reads the tier's first big item; if ItemReader has no such item nothing is updated.
        /// Highlighted tiers show the ceng sprite on the icon(46) background, others use NEWBG with
        /// ceng hidden.
        /// </summary>
        public void SetInfo(FlayGameStepGoods vo, bool IsIndex,int Index)
        {
            m_vo = vo;
            ItemData item = Singleton<ItemReader>.instance.GetItem((uint)(vo.BigItem[0].nItemID));
          
            if (null == item)
            {
                return;
            }
            if (IsIndex)
            {
                lblnum.text = Index.ToString();
                Utility.Show(ceng.gameObject, true);
                bg.spriteName = "icon(46)";
            }
            else
            {
                bg.spriteName = "NEWBG";
                lblnum.text = Index.ToString();
                Utility.Hide(ceng.gameObject);
            }
            var icon_url = StoreProxy.GetItemIconPath(item);
            // Stores the item id on the icon's ItemTipsBridge object through UserData.
            UserData.Get(icon.GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(item.Id);
            NGUIUtil.SetUITexturePath(icon.GetComponent<UITexture>(), icon_url);
     
            WrapContentEx.SortBasedOnScrollMovement();
            WrapContentEx.onInitializeItem = ItemOnGoodsItem;
            // The nested list is sized by the gender-filtered small item list, not the raw one.
            int list = GetPrizeCount(vo.SmallItem).Count;
            WrapContentEx.ResetContent(list, true, false);
        }

        public void ItemOnGoodsItem(GameObject go, int realIndex, int rowIndex)
        {
            // Recomputes the filtered list on each call, so the bound matches the count used in
            // SetInfo while the role gender stays the same.
            if (realIndex < 0 || realIndex >= GetPrizeCount(m_vo.SmallItem).Count)
            {
                return;
            }
            go.name = realIndex.ToString();
            ItemSetGoodsInfo(go, GetPrizeCount(m_vo.SmallItem));
        }

        /// <summary>
        /// Keeps items not tied to the other gender: with role gender 1, items whose Gender is 2
        /// are dropped; otherwise items with Gender 1 are dropped. For chips the gender of the item
        /// the chip maps to is checked instead. Items missing from ItemReader are skipped, and the
        /// result is sorted by ascending item id.
        /// </summary>
        public List<ItemBase> GetPrizeCount(List<ItemBase> PrizeList)
        {
            List<ItemBase> ItemList = new List<ItemBase>();

            foreach (ItemBase item in PrizeList)
            {
                ItemData cItem;
                cItem = Singleton<ItemReader>.instance.GetItem((uint)item.nItemID);
                if (null == cItem)
                    continue;
                if (cItem.isChip)
                {
                    if (RoleManager.instance.RoleGender == 1)
                    {
                        if (Singleton<ItemReader>.instance.GetItem(Singleton<ItemReader>.instance.GetChipToItem(cItem.Id)).Gender != 2)
                        {
                            ItemList.Add(item);
                        }
                    }
                    else
                    {
                        if (Singleton<ItemReader>.instance.GetItem(Singleton<ItemReader>.instance.GetChipToItem(cItem.Id)).Gender != 1)
                        {
                            ItemList.Add(item);
                        }
                    }
                }
                else
                {
                    if (RoleManager.instance.RoleGender == 1)
                    {
                        if (cItem.Gender != 2)
                        {
                            ItemList.Add(item);
                        }
                    }
                    else
                    {
                        if (cItem.Gender != 1)
                        {
                            ItemList.Add(item);
                        }
                    }
                }
            }
            ItemList.Sort(Compare_Member);
            return ItemList;

        }
        private void ItemSetGoodsInfo(GameObject go, List<ItemBase> list)
        {
            GameObject obj = go;
            int index = Convert.ToInt32(go.name);
            var item = Singleton<ItemReader>.instance.GetItem((uint)(list[index].nItemID));
            UILabel lblNum = obj.transform.Find("num").GetComponent<UILabel>();
            if (null == item)
            {
                return;
            }
            // Counted, trigger and day, week or month time-limited items get an x prefix before
            // the quantity text.
            if (item.useMeans == GoodsUseMeans.EnmUseMeans_Count
                || item.useMeans == GoodsUseMeans.EnmUseMeans_Trigger
                || item.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps
                || item.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps
                || item.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps)
            {
                lblNum.text = "x" + ItemProxy.GetItemQuantityDesc((uint)(list[index].nItemID), (int)list[index].nQuantity);
            }
            else
            {
                lblNum.text = ItemProxy.GetItemQuantityDesc((uint)(list[index].nItemID), (int)list[index].nQuantity);
            }

            var icon_url = StoreProxy.GetItemIconPath(item);
            GameObject icon = obj.transform.Find("iconsmall").gameObject;
            // Tip components are added only once per icon; checking for ItemTipsBridge keeps
            // recycled rows from gaining duplicate colliders. The collider matches the texture
            // size, and UIDragScrollView lets a drag that starts on the icon still scroll the
            // list.
            if (icon.GetComponent<ItemTipsBridge>() == null)
            {
                icon.AddComponent<BoxCollider>().size = new Vector3(icon.GetComponent<UITexture>().width, icon.GetComponent<UITexture>().height, 1);
                icon.AddComponent<ItemTipsBridge>().m_AvatarView = true;
                icon.AddComponent<UIDragScrollView>();
                icon.GetComponent<ItemTipsBridge>().m_RegardObject = icon;
            }
            UserData.Get(icon.GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(list[index].nItemID);
            NGUIUtil.SetUITexturePath(icon.GetComponent<UITexture>(), icon_url);
        }

        /// <summary>
        /// Orders by ascending item id, returning 1 when a's id is larger and -1 otherwise.
        /// </summary>
        private int Compare_Member(ItemBase a, ItemBase b)
        {
            if (a.nItemID > b.nItemID)
                return 1;
            return -1;
        }

    }


   



}
