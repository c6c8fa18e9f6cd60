/*
 * Runs a panel with two parts: a progress bar with up to five milestone chests unlocked by refresh
 * counts, and up to four discounted chest offers. Awake caches the widgets and wires the click
 * handlers once. RefreshPanel loads the milestone config, fills the offer rows, places the
 * milestone markers and writes the counter text. All live numbers (refresh count, free times,
 * cooldown end, received milestone ids, chest records) come from the shared MarryActProxy
 * singleton. Clicks send operation requests as coroutines through that proxy. Update shows the
 * cooldown countdown each frame and swaps the purchase log line every ten seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using U_Tools;
using SDO;

public class MarryTreasureHunt : BaseDialogPanel
{
    /// <summary>
    /// The refresh threshold of the last milestone entry, used as the 100% mark for marker
    /// placement and the progress bar.
    /// </summary>
    private int allScore = 0;
    /// <summary>
    /// Null until InitView loads it, so before the first RefreshPanel GetRefreshDatasCount returns
    /// 0 and marker clicks do nothing.
    /// </summary>
    private List<refreshVo> m_refreshVoDatas;

    public GameObject m_refresh;
    public GameObject m_info;
    public GameObject m_seegift;
    public UILabel m_refreshdesc;
    public UILabel m_refreshdescvip;
    public UILabel m_acttime;
    public UILabel m_log;

    /// <summary>
    /// Time.time of the last log swap; starting at 0 means the first SetLog call happens once more
    /// than 10 seconds of game time have passed.
    /// </summary>
    private float m_LastTime = 0.0f;
    /// <summary>
    /// Cached widget references for one offer row under "list/itemN"; Id holds the 1-based row
    /// number N.
    /// </summary>
    public class MarryTreasureHuntInfo
    {
        public GameObject root;
        public GameObject btn;
        public GameObject icon;
        public UILabel name;
        public UILabel oldPrize;
        public UILabel newPrize;
        public UILabel discount;
        public GameObject newicon;
        public GameObject oldicon;
        public int Id;
    }

    /// <summary>
    /// Offer rows item1 through item4 must all exist under "list", because Find returns null there
    /// and the following .gameObject or GetComponent call would throw.
    /// </summary>
    public int MAX_COUNT = 4;

    private List<MarryTreasureHuntInfo> m_MarryTreasureHuntInfo = new List<MarryTreasureHuntInfo>();
    /// <summary>
    /// Milestone markers are named item0 to item4 under "treasures", 0-based, unlike the 1-based
    /// offer rows.
    /// </summary>
    private int TREASURENUM = 5;
    /// <summary>
    /// Local x span for marker placement; a milestone at the final threshold sits at x = 580, and
    /// one at half of it sits at 290.
    /// </summary>
    private float progressBarLen = 580;    
    protected override void Awake()
    {
        base.Awake();

        // Each marker stores its 0-based index in UserData, so the one shared handler can map a
        // click to m_refreshVoDatas[index].
        for (int i = 0; i < TREASURENUM; i++)
        {
            var treasure = gameObject.transform.Find("treasures/item" + i).gameObject;

            UserData.Get(treasure).obj = i;
            UIEventListener.Get(treasure).onClick += getTreasureHandler;
        }

        UIEventListener.Get(m_info).onClick = (go) => { Singleton<SystemProxy>.instance.ShowCommonRule("MarryTreasureHunt_desc"); };
        // A refresh is sent when the cooldown end is already past server time, or free refreshes
        // remain, or the player holds item 5285; otherwise the buy panel for that item opens
        // instead.
        UIEventListener.Get(m_refresh).onClick = (go) =>
        {
            if (Singleton<MarryActProxy>.instance.m_nextCDTimes < Singleton<TimeManager>.instance.GetServerSeconds() || Singleton<MarryActProxy>.instance.m_totalFreeTimes > 0 || Singleton<ItemProxy>.instance.GetItemCountByItemID(5285) > 0)
            {
                StartCoroutine(Singleton<MarryActProxy>.instance.WeddingActOperateReq(WeddingActOpt.WAO_PRAY, 0));
            }
            else
            {
                Singleton<ItemTipsProxy>.instance.ItemBuyItemPanel(5285);
            }
        };

        UIEventListener.Get(m_seegift).onClick = (go) => { Singleton<MarryActProxy>.instance.MarryShowGiftPanel(); };


        m_MarryTreasureHuntInfo.Clear();

        var list = transform.Find("list").gameObject;
        // Loops 1-based to match the child names, while the list index is i - 1; so InitView's
        // index i pairs row item(i+1) with proxy chest i.
        for (int i = 1; i <= MAX_COUNT; ++i)
        {
            MarryTreasureHuntInfo act = new MarryTreasureHuntInfo();
            act.root = list.transform.Find("item" + i).gameObject;
            act.btn = list.transform.Find("item" + i + "/buy").gameObject;
            act.icon = list.transform.Find("item" + i + "/icon").gameObject;
            act.name = list.transform.Find("item" + i + "/name").GetComponent<UILabel>();
            act.oldPrize = list.transform.Find("item" + i + "/oldsprice").GetComponent<UILabel>();
            act.newPrize = list.transform.Find("item" + i + "/newsprice").GetComponent<UILabel>();
            act.discount = list.transform.Find("item" + i + "/discount/Label").GetComponent<UILabel>();
            act.newicon = list.transform.Find("item" + i + "/newicon").gameObject;
            act.oldicon = list.transform.Find("item" + i + "/oldicon").gameObject;
            act.Id = i;
            m_MarryTreasureHuntInfo.Add(act);
        }
    }

    /// <summary>
    /// InitView must run first, since it loads m_refreshVoDatas; without it upDateActiveValue would
    /// find no data and return early.
    /// </summary>
    public void RefreshPanel()
    {
        InitView();
        upDateActiveValue();
        SetInfo();
        m_acttime.text = Singleton<MarryActProxy>.instance.GetActTime();
    }

    /// <summary>
    /// Maps one refresh milestone to its claim state. A milestone is reached once the refresh count
    /// is at its threshold. Once reached, it counts as claimed if its id is in the received list.
    /// </summary>
    private ActivityState getActivityState(uint id, uint times)
    {
        // Example: a milestone with threshold 10 and a refresh count of 12 is ACT_CANRECVEVED
        // unless its id is in the received list; with a count of 8 it is ACT_NOTCOMPLETE whatever
        // the list holds.
        if (Singleton<MarryActProxy>.instance.m_hasRefreshTimes >= times)
        {
            foreach (var tmpId in Singleton<MarryActProxy>.instance.m_RecvevedRefreshPrizeID)
            {
                if (tmpId == id)
                    return ActivityState.ACT_HASRECVEVED;
            }
            return ActivityState.ACT_CANRECVEVED;
        }
        else
        {
            return ActivityState.ACT_NOTCOMPLETE;
        }
    }
	public int GetRefreshDatasCount()
	{
		if(m_refreshVoDatas == null)
			return 0;

		return m_refreshVoDatas.Count;
	}

	/// <summary>
	/// Returns null for indexes outside the loaded config, so markers past the config length and
	/// clicks before loading are ignored by callers.
	/// </summary>
	public refreshVo GetRefreshData(int nIndex)
	{
		if(nIndex < 0 || nIndex >= GetRefreshDatasCount())
			return null;

		return m_refreshVoDatas[nIndex];
	}

    /// <summary>
    /// Builds the shared confirm dialog for one milestone and hands it the current claim state, the
    /// threshold and the prizes; the dialog's callback sends WAO_GETPRIZE with the id it passes
    /// back.
    /// </summary>
    void getTreasureHandler(GameObject btn)
    {
        var index = (int)UserData.Get(btn).obj;
        var data = GetRefreshData(index);
        if (data == null) return;

        var confirm = new ConfirmGift();
        confirm.ttl = Singleton<StringTableReader>.instance.GetItem("MarryWekfare_11");
        confirm.desc = Singleton<StringTableReader>.instance.GetItem("MarryWekfare_12");
        confirm.ID = (int)data.ID;
        // The state is computed at click time, so it reflects the proxy values at that moment
        // rather than the last redraw.
        confirm.state = getActivityState(data.ID, data.RefreshTimes);
        confirm.num = (int)data.RefreshTimes;
        confirm.list = data.PrizeList;
        confirm.type = 0;
        confirm.CallBackInfo = (id) => {
            StartCoroutine(Singleton<MarryActProxy>.instance.WeddingActOperateReq(WeddingActOpt.WAO_GETPRIZE, id));
        };
        Singleton<DailyActiveProxy>.instance.showConfirmPanel(confirm);
    }
    public void SetInfo()
    {
        // Writes the free-refresh text; Update overwrites this label every frame while
        // m_totalFreeTimes is 0.
        m_refreshdesc.text = string.Format(Singleton<StringTableReader>.instance.GetItem("MarryWekfare_5"), Singleton<MarryActProxy>.instance.m_totalFreeTimes);
        m_refreshdescvip.text = string.Format(Singleton<StringTableReader>.instance.GetItem("MarryWekfare_4"), Singleton<MarryActProxy>.instance.m_vipExtraTimes);
    }

    public void upDateActiveValue(bool isreset = false)
    {
		int datasCount = GetRefreshDatasCount();
		if (datasCount == 0)
			return;

        // Takes the last entry's threshold as full scale. Example: thresholds 10, 20, 50 give
        // allScore 50; a larger threshold earlier in the list would be clamped to 1 below.
        allScore = (int)(m_refreshVoDatas[m_refreshVoDatas.Count - 1].RefreshTimes);

        for (var i = 0; i < TREASURENUM; i++)
        {
            var treasure = gameObject.transform.Find("treasures/item" + i).gameObject;
            if (treasure == null) continue;
            var data = GetRefreshData(i);
            if (data != null)
            {
                var num = treasure.transform.Find("NeedTxt").gameObject.GetComponent<UILabel>();
                num.text = data.RefreshTimes + Singleton<StringTableReader>.instance.GetItem("MarryWekfare_10");
                treasure.SetActive(true);

                if (getActivityState(data.ID, data.RefreshTimes) == ActivityState.ACT_HASRECVEVED)//已领取
                {
                    Utility.Show(treasure.transform.Find("gou").gameObject, true);
                }
                else
                {
                    Utility.Hide(treasure.transform.Find("gou").gameObject);
                }
                // Only milestones that are reached but not yet claimed have their TweenRotation
                // enabled; every other state turns it off, so a redraw stops it after claiming.
                if (getActivityState(data.ID, data.RefreshTimes) == ActivityState.ACT_CANRECVEVED)//可领取
                {
                    treasure.GetComponent<TweenRotation>().enabled = true;
                }
                else
                {
                    treasure.GetComponent<TweenRotation>().enabled = false;
                }
                // Guards the division when the last threshold is 0; markers then keep their prefab
                // x.
                if (allScore != 0)
                {
                    var pos = treasure.transform.localPosition;
                    // Example: threshold 20 with allScore 50 gives 0.4, so x = 580 * 0.4 = 232.
                    var percent = (float)data.RefreshTimes / (float)allScore;
                    percent = percent > 1 ? 1 : percent;
                    percent = percent < 0 ? 0 : percent;
                    pos.x = progressBarLen * percent;
                    treasure.transform.localPosition = pos;
                }
            }
            else
            {
                // Markers without a config entry are hidden; with three entries, item3 and item4
                // are hidden.
                treasure.SetActive(false);
            }
        }

        var score = Singleton<MarryActProxy>.instance.m_hasRefreshTimes;

        var progressbar = gameObject.transform.Find("ProgressBar").gameObject.GetComponent<UISlider>();
        if (allScore != 0)
        {
            // Example: 25 refreshes against allScore 50 sets the slider to 0.5.
            progressbar.value = (float)score / (float)allScore;
        }        
    }

    /// <summary>
    /// Reloads the milestone config, then fills each offer row from chest i of the proxy; a row is
    /// hidden when the proxy has no chest at that index or the config has no entry for its chestID.
    /// </summary>
    public void InitView()
    {
        m_refreshVoDatas = Singleton<MarryActConfigTable>.instance.GetRefreshVoItem();

        for (var i = 0; i < m_MarryTreasureHuntInfo.Count; i++)
        {
			var chestData = Singleton<MarryActProxy>.instance.GetWeddingActChest(i);
            if (chestData == null)
            {
                U_Tools.Utility.Hide(m_MarryTreasureHuntInfo[i].root);
                continue;
            }
            var chestId = chestData.chestID;
			var data = Singleton<MarryActConfigTable>.instance.GetChestVoItem((uint)chestId);
            if (data == null)
            {
                U_Tools.Utility.Hide(m_MarryTreasureHuntInfo[i].root);
                continue;
            }
            // Replaces PrizeList on the config entry with ActProxy's result; the icon step below
            // reads element 0 of it.
            data.PrizeList = Singleton<ActProxy>.instance.GetPrizeCount(data.PrizeList);
            if (chestData.hasBought>0)
            {
                // Bought chests get a disabled button and a bought label, and the else branch
                // re-enables it, so a row that is shown again gets a correct state.
                m_MarryTreasureHuntInfo[i].btn.GetComponent<UIButton>().isEnabled = false;
                m_MarryTreasureHuntInfo[i].btn.transform.Find("Label").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("HasBuy");
            }
            else
            {
                m_MarryTreasureHuntInfo[i].btn.GetComponent<UIButton>().isEnabled = true;
                m_MarryTreasureHuntInfo[i].btn.transform.Find("Label").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("Buy");
            }
            U_Tools.Utility.Show(m_MarryTreasureHuntInfo[i].root, true);

            //setbutton
            UserData.Get(m_MarryTreasureHuntInfo[i].btn).obj = chestId;
            // Expects at least one entry in oldPrize and newPrize, since element 0 is read without
            // a count check.
            ItemData oldItem = Singleton<ItemReader>.instance.GetItem((uint)(data.oldPrize[0].nItemID));
            if (oldItem != null)
            {
                string oldpath = StoreProxy.GetItemIconPath(oldItem);
                m_MarryTreasureHuntInfo[i].oldPrize.text = data.oldPrize[0].nQuantity.ToString();
                NGUIUtil.SetUITexturePath(m_MarryTreasureHuntInfo[i].oldicon.GetComponent<UITexture>(), oldpath);
            }
            ItemData newItem = Singleton<ItemReader>.instance.GetItem((uint)(data.newPrize[0].nItemID));
            if (newItem != null)
            {
                string newpath = StoreProxy.GetItemIconPath(newItem);
                m_MarryTreasureHuntInfo[i].newPrize.text = data.newPrize[0].nQuantity.ToString();
                NGUIUtil.SetUITexturePath(m_MarryTreasureHuntInfo[i].newicon.GetComponent<UITexture>(), newpath);
            }

            var tmp_chestid = chestId;
            // Assigning with = replaces the earlier handler, so repeated RefreshPanel calls do not
            // stack purchase requests.
            UIEventListener.Get(m_MarryTreasureHuntInfo[i].btn).onClick = (go) =>
            {
                // Re-reads the chest config at click time and charges newPrize[0] as a single
                // asset-type to quantity entry.
                var tmpdata = Singleton<MarryActConfigTable>.instance.GetChestVoItem((uint)tmp_chestid);
                if (tmpdata != null && tmpdata.newPrize.Count > 0)
                {
                    var itembase = tmpdata.newPrize[0];
                    AssetType assetType = Singleton<MarryActProxy>.instance.GetAssetType(itembase.nItemID);
                    Dictionary<AssetType, int> tmpass = new Dictionary<AssetType, int>();
                    tmpass.Add(assetType, (int)itembase.nQuantity);
                    // CheckEnoughAsset_AndAction gets the price and the purchase action; the
                    // request sends the chest id stored in the button's UserData above.
                    if (!StoreProxy.CheckEnoughAsset_AndAction(tmpass,
                        () => { 
                            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<MarryActProxy>.instance.WeddingActOperateReq(WeddingActOpt.WAO_BUYPRODUCT, (int)UserData.Get(go).obj)); }))
                    {
                        return;
                    }
                }
            };


            //text
            m_MarryTreasureHuntInfo[i].discount.text = data.discount + Singleton<StringTableReader>.instance.GetItem("MarryWekfare_3");

            //icon
            ItemData item = Singleton<ItemReader>.instance.GetItem((uint)(data.PrizeList[0].nItemID));
            // An unknown prize item clears the name and the icon instead of leaving the previous
            // chest's values.
            if (item == null)
            {
                m_MarryTreasureHuntInfo[i].name.text = string.Empty;
                NGUIUtil.SetUITexturePath(m_MarryTreasureHuntInfo[i].icon.GetComponent<UITexture>(), string.Empty);
            }
            else
            {
                string path = StoreProxy.GetItemIconPath(item);
                m_MarryTreasureHuntInfo[i].name.text = StoreProxy.GetItemName(item);
                // ItemTipsBridge marks the one-time setup, so later refreshes do not add a second
                // collider or drag component to the same icon.
                if (m_MarryTreasureHuntInfo[i].icon.GetComponent<ItemTipsBridge>() == null)
                {
                    m_MarryTreasureHuntInfo[i].icon.AddComponent<BoxCollider>().size = new Vector3((float)U_Tools.Utility.Get<UITexture>(m_MarryTreasureHuntInfo[i].icon).width, (float)U_Tools.Utility.Get<UITexture>(m_MarryTreasureHuntInfo[i].icon).height, 1);
                    m_MarryTreasureHuntInfo[i].icon.AddComponent<ItemTipsBridge>().m_AvatarView = true;
                    m_MarryTreasureHuntInfo[i].icon.AddComponent<UIDragScrollView>();
                    m_MarryTreasureHuntInfo[i].icon.GetComponent<ItemTipsBridge>().m_RegardObject = m_MarryTreasureHuntInfo[i].icon;
                }
                UserData.Get(m_MarryTreasureHuntInfo[i].icon).obj = Convert.ToUInt32(data.PrizeList[0].nItemID);


                NGUIUtil.SetUITexturePath(m_MarryTreasureHuntInfo[i].icon.GetComponent<UITexture>(), path);

            }
        }
    }

    /// <summary>
    /// Shows one purchase record chosen at random in m_log; it clears the label when there are no
    /// records or the chosen record has no items.
    /// </summary>
    void SetLog()
    {
        if (null == m_log)
            return;

        int recordCount = 0;
        recordCount = Singleton<MarryActProxy>.instance.GetWeddingActChestRecordCount();
        if (0 == recordCount)
        {
            m_log.text = string.Empty;
            return;
        }

        int index = 0;
        // With a single record the index stays 0 and no Random is created.
        if (1 < recordCount)
        {
            var r = new System.Random((int)System.DateTime.Now.Ticks);
            // The upper bound is exclusive, so with 5 records the index is 0 to 4.
            index = r.Next(0, recordCount);
        }

        WeddingActChestRecord pData = null;
        pData = Singleton<MarryActProxy>.instance.GetWeddingActChestRecord(index);
        if (pData == null || pData.item == null || pData.item.Count == 0)
        {
            m_log.text = string.Empty;
            return;
        }

        ItemData item = Singleton<ItemReader>.instance.GetItem((uint)(pData.item[0].nItemID));
        m_log.text = string.Format(Singleton<StringTableReader>.instance.GetItem("MarryWekfare_7"), pData.szRoleName, pData.nDiscount, StoreProxy.GetItemName(item));
    }

    /// <summary>
    /// While no free refreshes remain, shows either the free text or the time left. Example:
    /// cooldown end 1000 and server time 940 format 60 seconds.
    /// </summary>
    void Update()
    {
        if (Singleton<MarryActProxy>.instance.m_totalFreeTimes == 0)
        {
            if (Singleton<MarryActProxy>.instance.m_nextCDTimes < Singleton<TimeManager>.instance.GetServerSeconds())
                m_refreshdesc.text = Singleton<StringTableReader>.instance.GetItem("mianfei");
            else
                m_refreshdesc.text = DateTimeUtils.TimeFormat4(Singleton<MarryActProxy>.instance.m_nextCDTimes - Singleton<TimeManager>.instance.GetServerSeconds());
        }

        // Swaps the log line at most once per 10 seconds of Time.time.
        if (Time.time - m_LastTime > 10)
        {
            SetLog();
            m_LastTime = Time.time;
        }
    }
}
