/*
 * Runs a wedding-event exchange dialog. It shows one tab per exchange entry from
 * MarryActConfigTable, a fixed grid of material slots, and a reward icon with an exchange button.
 * Awake binds the slot objects and clones one tab per entry. RefreshPanel then names the tabs,
 * selects DEFAULT_GROUP and shows that entry. Clicking a tab runs RefreshGiftInfo, which fills the
 * slots from the entry's ItemToUse and sets the button state and reward from its ItemsToGet. The
 * exchange button sends the stored entry ID to MarryActProxy as an exchange request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeddingGifts : BaseDialogPanel
{
    /// <summary>
    /// Awake looks up children "item (0)" through "item (MAX_COUNT-1)", so the grid must hold that
    /// many items; with 9 that means item (0) to item (8).
    /// </summary>
    public int MAX_COUNT = 9;
    /// <summary>
    /// Entry key whose tab is toggled on and shown when RefreshPanel runs.
    /// </summary>
    public uint DEFAULT_GROUP = 1;

    public GameObject m_Info;
    public GameObject m_Receive;
    public UILabel m_actTime;
    public UILabel m_log;
    public UILabel m_IconName;
    public UITexture m_Icon;

    List<WeddingGiftInfo> m_WeddingGiftInfo = new List<WeddingGiftInfo>();
    List<WeddingTabInfo> m_WeddingTabInfo = new List<WeddingTabInfo>();
    /// <summary>
    /// Exchange entries by key. Awake reads keys 1 through Count, so the entries are expected under
    /// consecutive keys starting at 1.
    /// </summary>
    private Dictionary<uint, exchangeVo> mExchangeVoItem;

    public class WeddingGiftInfo
    {
        public GameObject root;
        public GameObject icon;
        public UILabel name;
        public int index;
    }

    public class WeddingTabInfo
    {
        public GameObject root;
        public GameObject btn;
        public int index;
        public UILabel name;
        public UILabel name2;
        public GameObject m_RedPoint;
    }

    protected override void Awake()
    {
        base.Awake();

        UIEventListener.Get(m_Info).onClick = delegate(GameObject go)
            {
                Singleton<SystemProxy>.instance.ShowCommonRule("WeddingGifts_desc");
            };

        UIEventListener.Get(m_Receive).onClick = delegate(GameObject go)
            {

                // Reads the entry ID that SetInfo stored on the button and sends the exchange
                // request as a coroutine.
                uint Id = (uint)UserData.Get(m_Receive).obj;
                StartCoroutine(Singleton<MarryActProxy>.instance.WeddingActOperateReq(SDO.WeddingActOpt.WEDDING_ACT_OPT_EXCHANGE, (int)Id));
                
            };

        m_WeddingGiftInfo.Clear();
        GameObject expandObject = transform.Find("rolelist/Scroll View/Grid").gameObject;
        for (int i = 0; i < MAX_COUNT; i++)
        {
            WeddingGiftInfo tmpInfo = new WeddingGiftInfo();
            // The slot root is found by its full path; the icon and count label are found under
            // the shared Grid.
            tmpInfo.root = transform.Find("rolelist/Scroll View/Grid/item ("+ i +")").gameObject;
            tmpInfo.icon = expandObject.transform.Find("item (" + i + ")/icon").gameObject;
            tmpInfo.name = expandObject.transform.Find("item (" + i + ")/lv").GetComponent<UILabel>();
            tmpInfo.index = i;
            m_WeddingGiftInfo.Add(tmpInfo);
        }

        m_WeddingTabInfo.Clear();
        GameObject groupGameObj = transform.Find("serverlist/Scroll View/Grid").gameObject;
        GameObject groupTmpObj = transform.Find("serverlist/Scroll View/btnlist").gameObject;
        mExchangeVoItem = Singleton<MarryActConfigTable>.instance.GetExchangeVoItem();

        foreach (KeyValuePair<uint,exchangeVo> vo in mExchangeVoItem)
        {
            // Each entry's ItemsToGet is replaced in place with the result of GetPrizeCount.
            vo.Value.ItemsToGet = Singleton<ActProxy>.instance.GetPrizeCount(vo.Value.ItemsToGet);
        }
        for (int i = 1; i <= mExchangeVoItem.Count; i++)
        {
            // Each tab is a clone of the btnlist template, activated under the Grid.
            GameObject Go = NGUITools.AddChild(groupGameObj, groupTmpObj);
            Go.SetActive(true);
            WeddingTabInfo tmpTabInfo = new WeddingTabInfo();
            tmpTabInfo.root = Go;
            tmpTabInfo.btn = Go.gameObject;
            tmpTabInfo.name = Go.transform.Find("Label").GetComponent<UILabel>();
            tmpTabInfo.name2 = Go.transform.Find("Label2").GetComponent<UILabel>();
            tmpTabInfo.index = (int)mExchangeVoItem[(uint)i].ID;
            // The red point id is 900 plus the entry ID; for example, ID 3 registers 903.
            tmpTabInfo.root.GetComponent<RedPoint>().EnumChange(900 + (int)mExchangeVoItem[(uint)i].ID);
            m_WeddingTabInfo.Add(tmpTabInfo);
        }
    }

    public void RefreshPanel()
    {
        SetTabList();

        m_actTime.text = Singleton<MarryActProxy>.instance.GetActTime();
    }

    /// <summary>
    /// Returns COMPLETE when GetExchangedID is false. Otherwise returns READY only if the held
    /// count of every required item reaches its quantity; needing 5 while holding 4 gives
    /// NOT_READY.
    /// </summary>
    SDO.ActivityState GetState(int id,exchangeVo vo)
    {
        if (!Singleton<MarryActProxy>.instance.GetExchangedID(id))
            return SDO.ActivityState.ACTIVITY_STATE_COMPLETE;
        else
        {
            foreach (SDO.ItemBase ib in vo.ItemToUse)
            {
                if (Singleton<MarryActProxy>.instance.GetItemListNum(ib.nItemID) < ib.nQuantity)
                {
                    return SDO.ActivityState.ACTIVITY_STATE_NOT_READY;
                }
            }

            return SDO.ActivityState.ACTIVITY_STATE_READY;
        }
    }

    void SetInfo(uint Id)
    {
        exchangeVo vo = Singleton<MarryActConfigTable>.instance.GetExchangeItem(Id);
        // ItemsToGet is passed through GetPrizeCount again on each call.
        vo.ItemsToGet = Singleton<ActProxy>.instance.GetPrizeCount(vo.ItemsToGet);
        if (vo == null)
            return;

        SDO.ActivityState state = GetState((int)Id, vo);
        // The button is enabled only in the READY state; each state sets its own caption.
        if (state == SDO.ActivityState.ACTIVITY_STATE_READY)
        {
            m_Receive.GetComponent<UIButton>().isEnabled = true;

            m_Receive.transform.Find("receive").GetComponent<UILabel>().text = StringTableReader.instance.GetItem("exchange");//兑换
        }

        else if (state == SDO.ActivityState.ACTIVITY_STATE_COMPLETE)
        {
            m_Receive.GetComponent<UIButton>().isEnabled = false;
            m_Receive.transform.Find("receive").GetComponent<UILabel>().text = StringTableReader.instance.GetItem("GuildTaskPanel_6");//已兑换
        }
        else
        {
            m_Receive.GetComponent<UIButton>().isEnabled = false;
            m_Receive.transform.Find("receive").GetComponent<UILabel>().text = StringTableReader.instance.GetItem("lack_of");//缺少材料
        }

        // Stored so the exchange click knows which entry to request.
        UserData.Get(m_Receive).obj = Id;

        // Only the first ItemsToGet entry is shown as the reward.
        ItemData idat = ItemReader.instance.GetItem((uint)vo.ItemsToGet[0].nItemID);
        if (idat != null)
        {
            string path = StoreProxy.GetItemIconPath(idat);
            NGUIUtil.SetUITexturePath(m_Icon, path);
            m_IconName.text = StoreProxy.GetItemName(idat);
            // The collider, tips bridge and drag component are added only once, because the
            // ItemTipsBridge check stops repeated SetInfo calls from stacking components. The
            // collider matches the texture's size.
            if (m_Icon.gameObject.GetComponent<ItemTipsBridge>() == null)
            {
                m_Icon.gameObject.AddComponent<BoxCollider>().size = new Vector3((float)m_Icon.gameObject.GetComponent<UITexture>().width, (float)m_Icon.gameObject.GetComponent<UITexture>().height, 1);
                m_Icon.gameObject.AddComponent<ItemTipsBridge>().m_AvatarView = true;
                m_Icon.gameObject.AddComponent<UIDragScrollView>();
                m_Icon.gameObject.GetComponent<ItemTipsBridge>().m_RegardObject = m_Icon.gameObject;
            }
            // The icon carries the reward item ID for the tips bridge.
            UserData.Get(m_Icon.gameObject).obj = Convert.ToUInt32((uint)vo.ItemsToGet[0].nItemID);
        }
    }

    void SetTabList()
    {
        foreach (WeddingTabInfo rxi in m_WeddingTabInfo)
        {
            uint group = (uint)rxi.index;
            exchangeVo vo = GetExchangeVo(group);
            if (vo != null)
            {
                rxi.name.text = vo.name;
                rxi.name2.text = vo.name;
            }

            // The tab's entry key is stored on its button, and the click handler reads it back to
            // refresh that entry.
            UserData.Get(rxi.btn).obj = group;

            // Only the default tab's toggle is set here; the other tabs keep their current toggle
            // value.
            if (group == DEFAULT_GROUP)
            {
                rxi.btn.GetComponent<UIToggle>().value = true;
            }

            UIEventListener.Get(rxi.btn).onClick = delegate(GameObject go){
                uint topgroup = (uint)UserData.Get(go).obj;

                RefreshGiftInfo(topgroup);
            };
        }

        // Shows the default entry straight after the tabs are set up.
        RefreshGiftInfo(DEFAULT_GROUP);
    }

    void RefreshGiftInfo(uint group)
    {
        SetGiftInfo(group);

        exchangeVo vo = GetExchangeVo(group);
        if (vo != null)
        {
            SetInfo(vo.ID);
        }
    }

    exchangeVo GetExchangeVo(uint group)
    {
        // Null before Awake has loaded the entries.
        if (mExchangeVoItem == null)
        {
            return null;
        }
        return mExchangeVoItem[group];
    }

    /// <summary>
    /// Slot i is shown only while i is below the ItemToUse count: 3 materials show slots 0 to 2 and
    /// hide the rest. Each shown slot's label reads held/needed, e.g. "2/5".
    /// </summary>
    void SetGiftInfo(uint group)
    {
        exchangeVo vo = GetExchangeVo(group);
        if (vo == null)
        {
            return;
        }
        int muckList = m_WeddingGiftInfo.Count;
        for (int i = 0; i < muckList; i++)
        {
            WeddingGiftInfo wgi = m_WeddingGiftInfo[i];
            if (i < vo.ItemToUse.Count)
            {
                wgi.root.SetActive(true);

                uint tempid = vo.ID;
                UserData.Get(wgi.icon).obj = tempid;
                wgi.name.text = Singleton<MarryActProxy>.instance.GetItemListNum(vo.ItemToUse[i].nItemID) + "/" + vo.ItemToUse[i].nQuantity;

                ItemData idat = ItemReader.instance.GetItem((uint)vo.ItemToUse[i].nItemID);

                if (idat == null)
                {
                    // A material with no item data gets its texture path cleared.
                    NGUIUtil.SetUITexturePath(wgi.icon.GetComponent<UITexture>(), string.Empty);
                }

                else
                {
                    string path = StoreProxy.GetItemIconPath(idat);
                    NGUIUtil.SetUITexturePath(wgi.icon.GetComponent<UITexture>(), path);
                }

                // The slot icon ends up carrying the material's item ID.
                UserData.Get(wgi.icon).obj = Convert.ToUInt32((uint)vo.ItemToUse[i].nItemID);
            }
            else
            {
                wgi.root.SetActive(false);
            }
        }
    }
}
