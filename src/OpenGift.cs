/*
 * Shows an opening gift-fund dialog with a buy button, purchase and reward counters, two tabs and
 * a scrolling list of reward tiers. Awake caches widgets by child path and routes the buy button
 * and both tab buttons. A tab click stores the clicked button's name in OpenGiftProxy.CurInfoTable
 * and asks the proxy to rebuild the view. InitConcent fills the counters and picks texts and icons
 * by whether CurInfoTable is "openbtn". initview creates up to three row objects on first use and
 * refreshes them afterwards, and each row's name is its index into _Curtinfo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SDO;

public class OpenGift : BaseDialogPanel
{
    private GameObject item;
    private GameObject scrollview;
    public UITexture logo;
    public UITexture iconMoney;
    public UILabel desc;
    public UIWrapContentEx m_activesList;
    private UIButton BuyBtn;
    private SimpleToggle m_TabToggle;

    public List<ActivityAllInfo> _Curtinfo;
    private UILabel buyNum;
    private UILabel buyttl;
    private UILabel fandesc;
    private UILabel fandesc1;
    private int PersonNum;
    private int BuyTime;
    private uint ReceiveNum;
    private uint UnReceive;
    private uint AllReceive;
    private uint BAllReceive;
    public static event System.Action<int> Action_OpenGiftRecrive;
    public static event System.Action Action_OpenBuyGift;
    protected override void Awake()
    {
        base.Awake();
        item = transform.Find("panel/item").gameObject;
        // The template row stays hidden; initview clones it for the visible rows.
        item.SetActive(false);
        buyNum = transform.Find("panel/buybg/num").GetComponent<UILabel>();
        BuyBtn = transform.Find("panel/buybtn").GetComponent<UIButton>();
        buyttl = transform.Find("panel/ttl").GetComponent<UILabel>();
        fandesc = transform.Find("panel/188/desc").GetComponent<UILabel>();
        fandesc1 = transform.Find("panel/189/desc").GetComponent<UILabel>();
        scrollview = transform.Find("panel/Scroll View").gameObject;
        m_TabToggle = transform.Find("panel/tab").GetComponent<SimpleToggle>();
        UIEventListener.Get(transform.Find("panel/buybtn").gameObject).onClick = BuyClick;
        UIEventListener.Get(transform.Find("panel/tab/allbtn").gameObject).onClick = ChangeType;
        UIEventListener.Get(transform.Find("panel/tab/openbtn").gameObject).onClick = ChangeType;
        NGUIUtil.SetUITexturePath(iconMoney, Singleton<ItemProxy>.instance.GetItemIconByItemID(ItemQuick.money));
    }
    protected override void OnEnable()
    {
        // Every time the panel is enabled, the highlighted tab is set to match the proxy's stored
        // CurInfoTable.
        SetRightToggle();
    }
    void BtnClisck(GameObject go)
    {
        if (Singleton<OpenGiftProxy>.instance.CurInfoTable == "openbtn")
        {
            // The receive button sits under its row, so the row's name is parsed as the index into
            // _Curtinfo and that entry's activity ID is raised.
            Action_OpenGiftRecrive(_Curtinfo[Convert.ToInt32(go.transform.parent.name)].ActInfo.ID);
        }
        else
        {
            Action_OpenGiftRecrive(_Curtinfo[Convert.ToInt32(go.transform.parent.name)].ActInfo.ID);
        }
    }

    void BuyClick(GameObject go)
    {
        Action_OpenBuyGift();
    }

    void ChangeType(GameObject go)
    {
        // The tab button's own object name becomes the table key, which is why the other methods
        // compare it with "openbtn".
        Singleton<OpenGiftProxy>.instance.CurInfoTable = go.name;
        Singleton<OpenGiftProxy>.instance.InitView();
    }

    public void InitConcent(int personNum, int buytime,uint uReceiveNum,uint uUnReceive,uint uBReceiveNum,uint uBUnReceive)
    {
        PersonNum = personNum;
        BuyTime = buytime;
        // Any nonzero buy time counts as bought, so the button shows HasBuy and is disabled. This
        // method never re-enables it.
        if (BuyTime != 0)
        {
            BuyBtn.transform.Find("Label").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("HasBuy");
            BuyBtn.isEnabled = false;
        }
        else
        {
            BuyBtn.transform.Find("Label").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("Opengift_desc2");
        }
        ReceiveNum = uReceiveNum;
        UnReceive = uUnReceive;
        // Each total is received plus unreceived; for example, 3 received and 2 unreceived shows
        // "x5" on the first reward label. The B counts fill the second label the same way.
        AllReceive = uReceiveNum + uUnReceive;
        BAllReceive = uBReceiveNum + uBUnReceive;

        buyNum.text = PersonNum.ToString();
        fandesc.text = "x" + AllReceive;
        fandesc1.text = "x" + BAllReceive;
        // The openbtn tab shows the money icon, its own texts and the buy button. The other tab
        // shows the gcoin icon and its own texts, and hides the buy button.
        if (Singleton<OpenGiftProxy>.instance.CurInfoTable == "openbtn")
        {
            NGUIUtil.SetUITexturePath(transform.Find("panel/188").GetComponent<UITexture>(), Singleton<ItemProxy>.instance.GetItemIconByItemID(ItemQuick.money));
            buyttl.text = string.Format(Singleton<StringTableReader>.instance.GetItem("Opengift_desc1"), ReceiveNum, uBReceiveNum, UnReceive, uBUnReceive);
            desc.text = Singleton<StringTableReader>.instance.GetItem("Opengift_descopen");
            transform.Find("panel/buybtn").gameObject.SetActive(true);
        }
        else
        {
            desc.text = Singleton<StringTableReader>.instance.GetItem("Opengift_descall");
            NGUIUtil.SetUITexturePath(transform.Find("panel/188").GetComponent<UITexture>(), Singleton<ItemProxy>.instance.GetItemIconByItemID(ItemQuick.gcoin));
            buyttl.text = string.Format(Singleton<StringTableReader>.instance.GetItem("Opengift_alldesc1"), ReceiveNum, uBReceiveNum, UnReceive, uBUnReceive);
            transform.Find("panel/buybtn").gameObject.SetActive(false);
        }
        NGUIUtil.SetUITexturePath(transform.Find("panel/189").GetComponent<UITexture>(), Singleton<ItemProxy>.instance.GetItemIconByItemID(ItemQuick.score));
    }
    public void SetRightToggle()
    {
        if (Singleton<OpenGiftProxy>.instance.CurInfoTable == "openbtn")
        {
            m_TabToggle.ToggleButton(0);
        }
        else
        {
            m_TabToggle.ToggleButton(1);
        }
    }
    public void initview(List<ActivityAllInfo> info)
    {
        // The lists are compared by reference, so passing the same list object leaves the tabs
        // alone and a new list re-syncs them.
        if (_Curtinfo != info)
        {
            SetRightToggle();
        }
        UISetUITexturePath.Get(logo.gameObject).SetPath("Icon/activity/" + 8 + "logo",true, true);
        int count = scrollview.transform.Find("Grid").childCount;
        // At most three row objects are created and then recycled by the wrap-content list; with
        // two entries only two are made.
        int itemCount = 3;//默认3坑
        if (itemCount > info.Count)//不到3条物品取本身长度
        {
            itemCount = info.Count;
        }
        // An empty Grid marks the first call: rows are created and wired, and the list is bound to
        // OnGoodsItem. Later calls reset the list only when a different list object arrives, then
        // refresh each existing row whose name is still a valid index.
        if (count == 0)//首次初始
        {
            _Curtinfo = info;
            for (int i = 0; i < itemCount; i++)
            {
                GameObject newItem = NGUITools.AddChild(scrollview.transform.Find("Grid").gameObject, item);
                newItem.SetActive(true);
                newItem.name = i.ToString();
                UIEventListener.Get(newItem.transform.Find("receive").gameObject).onClick = BtnClisck;
            }
            m_activesList.SortBasedOnScrollMovement();
            m_activesList.onInitializeItem = OnGoodsItem;
            m_activesList.ResetContent(info.Count);
        }
        else
        {
            if (_Curtinfo != info)
            {
                _Curtinfo = info;
                m_activesList.ResetContent(info.Count);
            }
            for (int i = 0; i < count; i++)
            {
                GameObject go = scrollview.transform.Find("Grid").GetChild(i).gameObject;
                // Rows named beyond the current list length are skipped, which happens when a
                // shorter list replaces a longer one.
                if (Convert.ToInt32(go.name) < _Curtinfo.Count)
                {
                    SetGoodsInfo(go);
                }
            }
        }
           

    }

    void OnGoodsItem(GameObject go, int realIndex, int rowIndex)
    {
        sdolib.DebugerLog.Log(realIndex + "---" + rowIndex);
        // An index outside _Curtinfo leaves the row as it was. Otherwise the row is renamed to
        // that index so SetGoodsInfo and the receive handler read the right entry.
        if (realIndex < 0 || realIndex >= _Curtinfo.Count)
        {
            return;
        }
        go.name = realIndex.ToString();
        SetGoodsInfo(go);
    }

    public void SetGoodsInfo(GameObject go)
    {
        // Rows are reused, so the button sprite and the second label style are reset first; this
        // keeps a row shown as claimed from carrying that look into another state.
        go.transform.Find("receive").GetComponent<UISprite>().enabled = true;
        UILabelStyles.CopyStyleToLabel(go.transform.Find("receive/receive").GetComponent<UILabel>(), go.transform.Find("receive/receive").GetComponent<UILabelStyles>().styles[1]);
        // kHasPrize shows a disabled button with no sprite and the HasGetPrize text. kNotAccess
        // shows a disabled button with the lack_of text. kGetPrize uses the first style and an
        // enabled GetPrize button. Any other state keeps the reset look, and the button's enabled
        // flag stays as it was.
        if (_Curtinfo[Convert.ToInt32(go.name)].ActInfo.State == SDO.ActivityState.kHasPrize)
        {
            go.transform.Find("receive").GetComponent<UIButton>().isEnabled = false;
            go.transform.Find("receive").GetComponent<UISprite>().enabled = false;
            go.transform.Find("receive/receive").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("HasGetPrize");
        }
        else if (_Curtinfo[Convert.ToInt32(go.name)].ActInfo.State == SDO.ActivityState.kNotAccess)
        {
            go.transform.Find("receive").GetComponent<UIButton>().isEnabled = false;
            go.transform.Find("receive/receive").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("lack_of");
        }
        else if (_Curtinfo[Convert.ToInt32(go.name)].ActInfo.State == SDO.ActivityState.kGetPrize)
        {
            UILabelStyles.CopyStyleToLabel(go.transform.Find("receive/receive").GetComponent<UILabel>(), go.transform.Find("receive/receive").GetComponent<UILabelStyles>().styles[0]);
            go.transform.Find("receive").GetComponent<UIButton>().isEnabled = true;
            go.transform.Find("receive/receive").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("GetPrize");
        }
        // Each row has four prize slots named "1" to "4". Slot i shows prize i-1 when the list has
        // that many prizes and is hidden otherwise, so a tier with two prizes shows slots 1 and 2.
        // A prize with no item data gets its new count but keeps its previous icon and visibility.
        for (int i = 1; i <= 4; i++)
        {
            GameObject it = go.transform.Find(i.ToString()).gameObject;
            if (i <= _Curtinfo[Convert.ToInt32(go.name)].act.PrizeList.Count)
            {
                it.transform.Find("num").GetComponent<UILabel>().text = "x" + _Curtinfo[Convert.ToInt32(go.name)].act.PrizeList[i - 1].nQuantity;
                ItemData data = Singleton<ItemReader>.instance.GetItem(Convert.ToUInt32(_Curtinfo[Convert.ToInt32(go.name)].act.PrizeList[i - 1].nItemID));
                if (data == null)
                {
                    continue;
                }
                string path = StoreProxy.GetItemIconPath(data);
                // Tip components are added once per slot, detected by the missing ItemTipsBridge,
                // and the collider takes the texture's size.
                if (it.transform.gameObject.GetComponent<ItemTipsBridge>() == null)
                {
                    it.transform.gameObject.AddComponent<BoxCollider>().size = new Vector3(it.transform.GetComponent<UITexture>().width, it.transform.GetComponent<UITexture>().height, 1f);
                    it.transform.gameObject.AddComponent<ItemTipsBridge>().m_AvatarView = true;
                    it.transform.gameObject.AddComponent<UIDragScrollView>();
                    it.transform.gameObject.GetComponent<ItemTipsBridge>().m_RegardObject = it.transform.gameObject;
                }
                UserData.Get(it.transform.gameObject.GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(_Curtinfo[Convert.ToInt32(go.name)].act.PrizeList[i - 1].nItemID);
                NGUIUtil.SetUITexturePath(it.transform.GetComponent<UITexture>(), path);
                it.SetActive(true);
            }
            else
            {
                it.SetActive(false);
            }
        }
        go.transform.Find("desc").GetComponent<UILabel>().text = _Curtinfo[Convert.ToInt32(go.name)].act.SubTypeDesc;
    }
    void Start()
    {
    }
    void Update()
    {
    }
}
