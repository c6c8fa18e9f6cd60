/*
 * Runs a wish-reward panel: a recycling list of wish milestones, each with a claim button and a
 * nested scrolling list of prizes filtered by the player's gender. Awake loads the wish config
 * once and wires the buttons. RefreshPanel resets the list and sets the daily wish button. Each
 * row's index is kept in its GameObject name, and the nested prize cells find their row by reading
 * the name three parents up. Claim clicks send WAO_WISH_PRIZE with the milestone id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using U_Tools;
using SDO;

public class MarryWelfare : BaseDialogPanel
{
    public UIWrapContentEx m_activesList;

    public GameObject m_WishingBtn;
    public GameObject m_info;
    public GameObject m_Receive;
    public UILabel m_lblReceive;
    public UILabel m_actTime;

    public UILabel m_log;
    public UILabel desc;
    public UILabel desc2;

    /// <summary>
    /// Loaded once in Awake, with each entry's PrizeList replaced by ActProxy's result; all row
    /// callbacks index into it by the row name.
    /// </summary>
    private List<wishVo> m_wishVoDatas;

	protected override void Awake()
	{
		base.Awake();

        // Awake reads the last element below, so the wish config needs at least one entry or the
        // index throws.
        m_wishVoDatas = Singleton<MarryActConfigTable>.instance.GetWishVoItem();
        foreach (var data in m_wishVoDatas)
        {
            data.PrizeList = Singleton<ActProxy>.instance.GetPrizeCount(data.PrizeList);
        }
        var lastdata = m_wishVoDatas[m_wishVoDatas.Count - 1];
        // Formatted once in Awake from m_SpecialBuyWishTimes; RefreshPanel does not update it.
        desc.text = string.Format(Singleton<StringTableReader>.instance.GetItem("MarryWekfare_1"), Singleton<MarryActProxy>.instance.m_SpecialBuyWishTimes);
        desc2.text = Singleton<StringTableReader>.instance.GetItem("MarryWekfare_2");

        m_activesList.SortBasedOnScrollMovement();
        // The list calls OnGoodsItem for each row it shows or recycles, passing the data index as
        // realIndex.
        m_activesList.onInitializeItem = OnGoodsItem;

        UIEventListener.Get(m_WishingBtn).onClick = (go) => { StartCoroutine(Singleton<MarryActProxy>.instance.WeddingActOperateReq(WeddingActOpt.WAO_WISH, 0)); };
        UIEventListener.Get(m_info).onClick = (go) => { Singleton<SystemProxy>.instance.ShowCommonRule("MarryWelfare_desc"); };
        UIEventListener.Get(m_Receive).onClick = (go) => { Singleton<MarryActProxy>.instance.MarryBuyWishPanel(); };
	}

    public void RefreshPanel()
    {
        InitView();
        // Once today's wish is made, the button is disabled and relabelled; otherwise it is
        // enabled again, so the state follows the proxy on each refresh.
        if (Singleton<MarryActProxy>.instance.m_ifTodayHasWished > 0)
        {
            m_WishingBtn.GetComponent<UIButton>().isEnabled = false;
            m_WishingBtn.transform.Find("bless").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("MarryWekfare_13");
        }
        else
        {
            m_WishingBtn.GetComponent<UIButton>().isEnabled = true;
            m_WishingBtn.transform.Find("bless").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("MarryWekfare_14");
        }
        
        m_actTime.text = Singleton<MarryActProxy>.instance.GetActTime();
    }

    void BtnClick(GameObject go)
    {
        uint id = (uint)UserData.Get(go).obj;
        StartCoroutine(Singleton<MarryActProxy>.instance.WeddingActOperateReq(WeddingActOpt.WAO_WISH_PRIZE, (int)id));
    }
    public void InitView()
    {
        m_activesList.ResetContent(m_wishVoDatas.Count, true, false);
    }

    void OnGoodsItem(GameObject go, int realIndex, int rowIndex)
    {
		if(m_wishVoDatas == null)
		{
			return;
		}
		
		if (realIndex < 0 || realIndex >= m_wishVoDatas.Count)
        {
			return;
		}

		// Stores the data index in the row name, where SetGoodsInfo and the nested prize cells
		// read it back.
		go.name = realIndex.ToString();

		SetGoodsInfo(go);
	}

    public void SetGoodsInfo(GameObject go)
    {
        var index = Convert.ToInt32(go.name);
        wishVo data = m_wishVoDatas[index];
        // Progress is capped at the threshold. Example: threshold 5 and 7 total wishes give 5, so
        // the row is claimable; 3 wishes show "3/5" and the button stays disabled.
        int curTimes = (int)(data.Times < Singleton<MarryActProxy>.instance.m_totalWishTimes ? data.Times : (uint)Singleton<MarryActProxy>.instance.m_totalWishTimes);

        // Recycled rows may have had this sprite turned off as claimed, so it is turned back on
        // before the state checks.
        go.transform.Find("receive").GetComponent<UISprite>().enabled = true;
        UserData.Get(go.transform.Find("receive").gameObject).obj = data.ID;
        UIEventListener.Get(go.transform.Find("receive").gameObject).onClick = BtnClick;

        go.transform.Find("pro").GetComponent<UILabel>().text = "[5b9e0b]" + curTimes + "/" + data.Times + "[-]";
        go.transform.Find("desc").GetComponent<UILabel>().text = string.Format(Singleton<StringTableReader>.instance.GetItem("MarryWekfare_1"), data.Times);

        go.transform.Find("pro").GetComponent<UILabel>().gameObject.SetActive(true);
        // Style 1 is set first on every row and style 0 only on claimable rows, so a reused row
        // never keeps the claimable style.
        UILabelStyles.CopyStyleToLabel(go.transform.Find("receive/receive").GetComponent<UILabel>(), go.transform.Find("receive/receive").GetComponent<UILabelStyles>().styles[1]);

        // The claimed check comes first, so a claimed milestone shows as claimed even though its
        // progress is full.
        if (Singleton<MarryActProxy>.instance.GetIsRecvevedWishPrizeID((int)data.ID))
        {
            go.transform.Find("receive").GetComponent<UIButton>().isEnabled = false;
            go.transform.Find("receive").GetComponent<UISprite>().enabled = false;
            go.transform.Find("receive/receive").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("HasGetPrize");
        }
        else
            if (curTimes != data.Times)
            {
                go.transform.Find("receive").GetComponent<UIButton>().isEnabled = false;
                go.transform.Find("receive/receive").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("lack_of");
            }
            else
            {
                go.transform.Find("receive").GetComponent<UIButton>().isEnabled = true;
                go.transform.Find("receive/receive").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("GetPrize");
                UILabelStyles.CopyStyleToLabel(go.transform.Find("receive/receive").GetComponent<UILabel>(), go.transform.Find("receive/receive").GetComponent<UILabelStyles>().styles[0]);
            }


        go.transform.Find("Scroll View/Grid").GetComponent<UIWrapContentEx>().SortBasedOnScrollMovement();
        go.transform.Find("Scroll View/Grid").GetComponent<UIWrapContentEx>().onInitializeItem = ItemOnGoodsItem;
        // The cell count comes from the gender-filtered list, so cell indexes match the filtered
        // list that ItemSetGoodsInfo rebuilds.
        int num = GetPrizeCount(data.PrizeList).Count;
        go.transform.Find("Scroll View/Grid").GetComponent<UIWrapContentEx>().ResetContent(num, true, false);
    }
    private void ItemOnGoodsItem(GameObject go, int realIndex, int rowIndex)
    {
        // The cell's third parent is the row (cell, Grid, Scroll View, row), whose name holds the
        // wish index.
        wishVo data = m_wishVoDatas[Convert.ToInt32(go.transform.parent.parent.parent.name)];
        if (realIndex < 0 || realIndex >= GetPrizeCount(data.PrizeList).Count)
            return;

        go.name = realIndex.ToString();
        ItemSetGoodsInfo(go);
    }

    private void ItemSetGoodsInfo(GameObject go)
    {
        GameObject parent = go;
        int index2 = Convert.ToInt32(go.name);
        var dataindex = Convert.ToInt32(go.transform.parent.parent.parent.name);
        wishVo data = m_wishVoDatas[dataindex];
        // Rebuilds the same filtered list for each cell, so index2 points at the same prize the
        // cell count was based on.
        List<ItemBase> lst = GetPrizeCount(data.PrizeList);
        ItemData item = Singleton<ItemReader>.instance.GetItem((uint)(lst[index2].nItemID));
        // Quantities for these use means get an "x" prefix; other items show only the quantity
        // text.
        if (item.useMeans == GoodsUseMeans.EnmUseMeans_Count || item.useMeans == GoodsUseMeans.EnmUseMeans_Trigger || item.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps || item.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps || item.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps)
            parent.transform.Find("num").GetComponent<UILabel>().text = "x" +ItemProxy.GetItemQuantityDesc((uint)lst[index2].nItemID, (int)lst[index2].nQuantity);
        else
            parent.transform.Find("num").GetComponent<UILabel>().text = ItemProxy.GetItemQuantityDesc((uint)lst[index2].nItemID, (int)lst[index2].nQuantity);
        if (item == null)
            return;
        string path = StoreProxy.GetItemIconPath(item);

        // The tip components are added only once per icon; the ItemTipsBridge check prevents
        // duplicates when cells are recycled.
        if (parent.transform.Find("iconsmall").gameObject.GetComponent<ItemTipsBridge>() == null)
        {
            parent.transform.Find("iconsmall").gameObject.AddComponent<BoxCollider>().size = new Vector3((float)U_Tools.Utility.Get<UITexture>(parent.transform.Find("iconsmall")).width, (float)U_Tools.Utility.Get<UITexture>(parent.transform.Find("iconsmall")).height, 1);
            parent.transform.Find("iconsmall").gameObject.AddComponent<ItemTipsBridge>().m_AvatarView = true;
            parent.transform.Find("iconsmall").gameObject.AddComponent<UIDragScrollView>();
            parent.transform.Find("iconsmall").gameObject.GetComponent<ItemTipsBridge>().m_RegardObject = parent.transform.Find("iconsmall").gameObject;
        }
        UserData.Get(parent.transform.Find("iconsmall").gameObject.GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(lst[index2].nItemID);

        NGUIUtil.SetUITexturePath(parent.transform.Find("iconsmall").GetComponent<UITexture>(), path);
    }

    /// <summary>
    /// Builds a new list of prizes the player can use. Items unknown to ItemReader are dropped. A
    /// chip is judged by the gender of the item it maps to. Role gender 1 drops gender 2 items, and
    /// any other role gender drops gender 1 items. Example: role gender 1 with prizes of gender 0,
    /// 1 and 2 keeps the first two.
    /// </summary>
    private List<ItemBase> GetPrizeCount(List<SDO.ItemBase> PrizeList)
    {
        var cloneItemBase = new List<ItemBase>();
        foreach (var itembase in PrizeList)
        {
            var item = Singleton<ItemReader>.instance.GetItem((uint)(itembase.nItemID));
            if (item == null)
                continue;
            if (item.isChip)
            {
                if (RoleManager.instance.RoleGender == 1)
                {
                    if (Singleton<ItemReader>.instance.GetItem(Singleton<ItemReader>.instance.GetChipToItem(item.Id)).Gender != 2)
                        cloneItemBase.Add(itembase);
                }
                else
                {
                    if (Singleton<ItemReader>.instance.GetItem(Singleton<ItemReader>.instance.GetChipToItem(item.Id)).Gender != 1)
                        cloneItemBase.Add(itembase);
                }
            }
            else
            {
                if (RoleManager.instance.RoleGender == 1)
                {
                    if (item.Gender != 2)
                        cloneItemBase.Add(itembase);
                }
                else
                {
                    if (item.Gender != 1)
                        cloneItemBase.Add(itembase);
                }
            }
        }
        return cloneItemBase;
    }
}
