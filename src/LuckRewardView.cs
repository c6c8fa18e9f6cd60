/*
 * Shows a scrollable list of reward items in a dialog with three tabs. Awake wires the tab and
 * button clicks, clones 20 rows from a hidden template and hooks the wrap content's item callback.
 * InitView later supplies the list and a show type, and the wrap content calls OnGoodsItem for
 * each visible row, which fills it through SetGoodsInfo. A tab click stores the tab, reports the
 * show type and a tab code through the static Action_SelectLuckTab delegate, and re-syncs the
 * toggle. Either bottom button or the close button destroys the panel.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SDO;

public class LuckRewardView : BaseDialogPanel
{
    private GameObject myfriend;
    private GameObject freeplayer;
    private GameObject mydance;
    private GameObject btnSelect;
    private GameObject btnRand;
    private GameObject item;

    private GameObject CurTabGameObj = null;
    private GameObject scrollview;

    /// <summary>
    /// Invoked on each tab click with the current Showtype and a tab code: 1 for freeplayer, 2 for
    /// myfriend, 3 for mydance.
    /// </summary>
    public static System.Action<int, int> Action_SelectLuckTab;

    public UIWrapContentEx m_activesList;
    /// <summary>
    /// Count of entries in CurPlayerListInfo; OnGoodsItem ignores indices outside 0 to m_length -
    /// 1.
    /// </summary>
    int m_length;

    SimpleToggle m_TabToggle;
    protected override void Awake()
    {
        base.Awake();

        // The template row is hidden so only its clones show in the grid.
        item = transform.Find("panel/Scroll View/item").gameObject;
        item.SetActive(false);
        scrollview = transform.Find("panel/Scroll View").gameObject;

        m_TabToggle = transform.Find("panel/tab").GetComponent<SimpleToggle>();
        myfriend = transform.Find("panel/tab/myfriend").gameObject;
        freeplayer = transform.Find("panel/tab/freeplayer").gameObject;
        mydance = transform.Find("panel/tab/mydance").gameObject;
        btnSelect = transform.Find("panel/bg/ok").gameObject;
        btnRand = transform.Find("panel/bg/canel").gameObject;
        

        UIEventListener.Get(myfriend).onClick = OnTabClick;
        UIEventListener.Get(freeplayer).onClick = OnTabClick;
        UIEventListener.Get(mydance).onClick = OnTabClick;
        UIEventListener.Get(this.btnSelect).onClick = OnClick;
        UIEventListener.Get(this.btnRand).onClick = OnClick;
        UIEventListener.Get(transform.Find("panel/bg/btnclose").gameObject).onClick = Close;
        InvFriendState();
        // CurTabGameObj is still null at this point, so this selects toggle 0.
        SetRightToggle();


        // Twenty clones named "0" to "19" form the pool of rows that the wrap content recycles;
        // the name also carries the data index that SetGoodsInfo parses back.
        for (int i = 0; i < 20; i++)
        {
            GameObject go = NGUITools.AddChild(scrollview.transform.Find("Grid").gameObject, item);
            go.SetActive(true);
            go.name = i.ToString();
        }
        m_activesList.SortBasedOnScrollMovement();
        m_activesList.onInitializeItem = OnGoodsItem;
    }

    public void SetRightToggle()
    {
        // Maps the stored tab to toggle indices: mydance 2, myfriend 1, and anything else,
        // including freeplayer and null before any click, 0.
        if (CurTabGameObj == mydance)
        {
            m_TabToggle.ToggleButton(2);
        }
        else if(CurTabGameObj == myfriend)
        {
            m_TabToggle.ToggleButton(1);
        }
        else
        {
            m_TabToggle.ToggleButton(0);
        }
    }

    void Close(GameObject go)
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.LuckRewardView_prefabName);
    }

    public void InitView(List<ItemData> info, int type)
    {
        Showtype = type;
        m_length = info.Count;
        CurPlayerListInfo = info;
        // The wrap content requests indices up to this count; an empty list gives 0 and no row is
        // filled.
        m_activesList.ResetContent(m_length);
    }
    void OnGoodsItem(GameObject go, int realIndex, int rowIndex)
    {
        // Recycled rows past the end of the data are left unchanged.
        if (realIndex < 0 || realIndex >= m_length)
        {
            return;
        }

        // SetGoodsInfo reads the index back from the name, so the name must be written before that
        // call.
        go.name = realIndex.ToString();
        SetGoodsInfo(go);
    }

    List<ItemData> CurPlayerListInfo = null;
    int Showtype;
    public void SetGoodsInfo(GameObject go)
    {
        // Parses the index stored by OnGoodsItem; each row must have a numeric name.
        int index = Convert.ToInt32(go.name);
        ItemData item = Singleton<ItemReader>.instance.GetItem(CurPlayerListInfo[index].Id);
        // A row whose id is unknown to ItemReader keeps its previous contents.
        if (item == null) return;

        go.transform.Find("name").GetComponent<UILabel>().text = StoreProxy.GetItemName(item);
        string iconpath = StoreProxy.GetItemIconPath(item);
        // The collider, tip bridge and drag component are added once per row; a recycled row that
        // already has an ItemTipsBridge skips this setup.
        if(go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>() == null)
        {
            // The collider is sized to the texture's width and height with depth 1, so the icon
            // can receive clicks.
            go.transform.Find("Texture").gameObject.AddComponent<BoxCollider>().size = new Vector3(
                go.transform.Find("Texture").GetComponent<UITexture>().width,
                go.transform.Find("Texture").GetComponent<UITexture>().height,
                1);
            go.transform.Find("Texture").gameObject.AddComponent<ItemTipsBridge>().m_AvatarView = true;
            // UIDragScrollView lets a drag that starts on the icon still scroll the list.
            go.transform.Find("Texture").gameObject.AddComponent<UIDragScrollView>();
            go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>().m_RegardObject
                = go.transform.Find("Texture").gameObject;
        }
                
        // The item id is attached again on every refresh because a recycled row can show a
        // different item each time.
        UserData.Get(go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(CurPlayerListInfo[index].Id);
        NGUIUtil.SetUITexturePath(go.transform.Find("Texture").GetComponent<UITexture>(),iconpath);
        // The row's own sprite shows the item's rarity frame.
        go.GetComponent<UISprite>().spriteName = StoreProxy.GetItemRaritySpriteEx(Convert.ToUInt32(CurPlayerListInfo[index].Id));
     
    }
    void OnSelect(GameObject go)
    {
       
    }
    void InvFriendState()
    {

    }

    void OnTabClick(GameObject go)
    {
        // Stored before SetRightToggle so the toggle follows the clicked tab.
        CurTabGameObj = go;
        if (go == mydance)
        {
            // A click on any object other than the three tabs sends no code.
            Action_SelectLuckTab(Showtype, 3);
        }
        else if (go == myfriend)
        {
            Action_SelectLuckTab(Showtype, 2);
        }
        else if (go == freeplayer)
        {
            Action_SelectLuckTab(Showtype, 1);
        }
        SetRightToggle();
        InvFriendState();
    }
    void OnClick(GameObject go)
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.LuckRewardView_prefabName);
    }

    void Start()
    {
        
    }

    void Update()
    {
    }
}
