/*
 * Runs a one-time purchase activity dialog with a pay button, an info button, a title and a small
 * set of reward slots inside a wrap-content list. Awake calls InitWidgets, which wires the pay
 * button to raise Action_Pay, builds the four slot pool and loads the logo and buy textures. Awake
 * then wires the info button to show the oneBuy_desc rule. Outside code calls SetCount to size the
 * list and show the purchase state, then SetItem to fill each slot by index. Close raises
 * Action_Exit, closes the panel and then calls HintProxy.ShowNext.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class OnePayPanel : BaseDialogPanel
{
    public GameObject logo;
    public GameObject buy;

    public GameObject m_Pay;
    public GameObject m_FirstPrefab;
    public GameObject info;
    public UIWrapContentEx m_activesList;
    public UILabel title;
    //---------------------------------
    /// <summary>
    /// 退出函数委托
    /// </summary>
    public static event Action Action_Exit;
    /// <summary>
    /// 充值函数委托
    /// </summary>
    public static event Action Action_Pay;

    /// <summary>
    /// Number of reward slots InitPayItems creates, which also caps the indexes SetItem accepts.
    /// </summary>
    private int ms_PoolsCount = 4;

    private List<FirstItem> m_Items = new List<FirstItem>();

    /// <summary>
    /// 所有Panel页面的初始化方法
    /// </summary>
    public void InitWidgets()
    {
        // InitWidgets is public and also called from Awake, so this guard keeps click handlers and
        // the slot pool from being added twice.
        if (m_Inited)
        {
            return;
        }

        //添加充值按钮
        UIEventListener.Get(m_Pay).onClick += (go) =>
        {
            if(Action_Pay!=null)
                Action_Pay();
        };

        InitPayItems();
        m_Inited = true;
        UISetUITexturePath.Get(logo.gameObject).SetPath("Icon/activity/onebuy",true);
        UISetUITexturePath.Get(buy.gameObject).SetPath("Icon/activity/buy", true);

    }
    /// <summary>
    /// 关闭页面
    /// </summary>
    public override void Close()
    {
        if (Action_Exit != null)
            Action_Exit();
        base.Close();
        Singleton<HintProxy>.instance.ShowNext(true);
    }
    /// <summary>
    /// 初始化 商品物品池
    /// </summary>
    private void InitPayItems()
    {
        for (int i = 0; i < ms_PoolsCount; i++)//初始化对应的物品池
        {
            FirstItem item = CreateFirstItem();
            m_Items.Add(item);
        }

        m_activesList.SortBasedOnScrollMovement();
        m_activesList.onInitializeItem = OnGoodsItem;
    }

    private void OnGoodsItem(GameObject go, int realIndex, int rowIndex)
    {
    }

    /// <summary>
    /// 创建物品对应图标物品
    /// </summary>
    /// <returns></returns>
    private FirstItem CreateFirstItem()
    {
        FirstItem item = new FirstItem();
        GameObject go = NGUITools.AddChild(m_activesList.gameObject, this.m_FirstPrefab);
        // The slot is named after the pool size before it is added, so the four slots are named
        // "0" to "3".
        go.name = m_Items.Count.ToString();
        go.transform.parent = m_activesList.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        item.name = go.transform.FindChild("name").gameObject.GetComponent<UILabel>();
        item.count = go.transform.FindChild("count").gameObject.GetComponent<UILabel>();
        item.icon = go.transform.FindChild("icon").gameObject.GetComponent<UITexture>();

        return item;
    }

    public void SetCount(int count,SDO.ActivityState state,string ttl)
    {
        m_activesList.ResetContent(count, true, false);
        title.text = ttl;
        // Only kNotAccess shows the Buy text and leaves the button clickable. Every other state
        // shows HasBuy and turns off the button's collider, and nothing here turns it back on.
        if (state == SDO.ActivityState.kNotAccess)
        {
            m_Pay.transform.Find("desc").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("Buy");
        }
        else
        {
            m_Pay.transform.Find("desc").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("HasBuy");
            m_Pay.GetComponent<BoxCollider>().enabled = false;
        }
    }
    public void SetItem(int index, string num, uint itemdataId, string rarity, string icon) 
    {
        if (index < 0 || index >= m_Items.Count)
        {
            return;
        }

        FirstItem item = m_Items[index];

        item.count.text = num.ToString();
        // The tip components are added only on the first fill of a slot, detected by the missing
        // ItemTipsBridge, so later SetItem calls reuse them. The collider takes the icon's pixel
        // size with depth 1.
        if (item.icon.gameObject.GetComponent<ItemTipsBridge>() == null)
        {
            item.icon.gameObject.AddComponent<BoxCollider>().size = new Vector3(item.icon.width, item.icon.height, 1f);
            item.icon.gameObject.AddComponent<ItemTipsBridge>().m_AvatarView = true;
            item.icon.gameObject.AddComponent<UIDragScrollView>();
            item.icon.gameObject.GetComponent<ItemTipsBridge>().m_RegardObject = item.icon.gameObject;

        }
        NGUIUtil.SetUITexturePath(item.icon, icon);
        // The item id is written to the icon's UserData on every call, so a refilled slot carries
        // the latest item.
        UserData.Get(item.icon.gameObject.GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(itemdataId);
    }
    protected override void Awake()
    {
        base.Awake();
        InitWidgets();
        UIEventListener.Get(info).onClick+=(go)=>{
            Singleton<SystemProxy>.instance.ShowCommonRule("oneBuy_desc");
        };
    }
    void OnDestroy()
    {
       
    }
    void Start()
    {
    }

    void Update()
    {
    }
}
