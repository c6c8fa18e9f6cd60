/*
 * Shows two alternative lists in one dialog: reward items from LuckyDrawGiftProxy's high table,
 * and gift entries built from GodRaffleTable rows. Awake caches both templates, clones 20 pooled
 * rows for the item list and 6 for the gift list, filters the high table by the player's gender,
 * and fills both wrap contents, with the gift list visible first. Each list's callback writes the
 * data index into the row name and then fills the row from that index. Tab clicks swap which list
 * is shown and keep the toggle in step.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LuckRewardViewHigh : BaseDialogPanel
{
    private GameObject myfriend;
    private GameObject freeplayer;
    private GameObject item;
    private GameObject item2;

    private GameObject CurTabGameObj = null;
    private GameObject scrollview;
    private GameObject scrollview2;

    public UIWrapContentEx m_activesList;
    public UIWrapContentEx m_activesListgift;

    List<LuckyItemID> highTabel;

    public static System.Action<int, int> Action_SelectLuckTab;

    /// <summary>
    /// m_length bounds the item list and m_length2 the gift list; each callback checks only its
    /// own.
    /// </summary>
    int m_length;
    int m_length2;

    SimpleToggle m_TabToggle;
    List<ItemData> CurPlayerListInfo = null;
    int Showtype;
    /// <summary>
    /// GodRaffleTable rows; each has a Desc and an item1 pair holding one item id per gender.
    /// </summary>
    List<GodInfoTabel> datas;

    protected override void Awake()
    {
        base.Awake();

        // Read once here; InitViewGift and SetGoodsInfoGift both use this same list.
        datas = Singleton<GodRaffleTable>.instance.datas;
        item = transform.Find("panel/Scroll View/item").gameObject;
        item2 = transform.Find("panel/Scroll View2/item").gameObject;
        item.SetActive(false);
        item2.SetActive(false);
        scrollview = transform.Find("panel/Scroll View").gameObject;
        scrollview2 = transform.Find("panel/Scroll View2").gameObject;

        m_TabToggle = transform.Find("panel/tab").GetComponent<SimpleToggle>();
        myfriend = transform.Find("panel/tab/myfriend").gameObject;
        freeplayer = transform.Find("panel/tab/freeplayer").gameObject;

        UIEventListener.Get(myfriend).onClick = OnTabClick;
        UIEventListener.Get(freeplayer).onClick = OnTabClick;
        UIEventListener.Get(transform.Find("panel/bg/btnclose").gameObject).onClick = Close;

        // The gift list starts visible and the item list hidden, which matches toggle 0 chosen by
        // SetRightToggle while no tab has been clicked.
        Utility.Hide(m_activesList.gameObject);
        Utility.Show(m_activesListgift.gameObject, true);
        InvFriendState();
        SetRightToggle();

        for (int i = 0; i < 20; i++)
        {
            GameObject go = NGUITools.AddChild(scrollview.transform.Find("Grid").gameObject, item);
            go.SetActive(true);
            go.name = i.ToString();
        }
        // Six pooled rows for the gift list, named by index like the 20 above.
        for (int i = 0; i < 6; i++)
        {
            GameObject go = NGUITools.AddChild(scrollview2.transform.Find("Grid").gameObject, item2);
            go.SetActive(true);
            go.name = i.ToString();
        }
        m_activesList.SortBasedOnScrollMovement();
        m_activesList.onInitializeItem = OnGoodsItem;

        List<ItemData> filtered = new List<ItemData>();
        foreach (ItemData data in SingletonMonoBehaviour<LuckyDrawGiftProxy>.instance.GetHighTabel())
        {
            ItemData info = Singleton<ItemReader>.instance.GetItem(data.Id);
            if (info == null)
                continue;

            // RoleGender 1 excludes items of gender 2; any other value excludes gender 1. Example:
            // a role of gender 2 drops items of gender 1 and keeps gender 2 and any other value.
            uint excludedGender = SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 1u ? 2u : 1u;
            // A chip is judged by the item it converts to, so a chip for an excluded-gender item
            // is dropped too.
            ItemData target = info.isChip
                ? Singleton<ItemReader>.instance.GetItem(Singleton<ItemReader>.instance.GetChipToItem(info.Id))
                : info;
            // Entries whose item or converted item cannot be found are dropped.
            if (target == null)
                continue;
            uint itemGender = target.Gender;
            if (itemGender != excludedGender)
                filtered.Add(data);
        }
        // The item list's callback is already set above, so ResetContent can fill its rows.
        InitView(filtered);

        // The gift list is set up after the item list, with its own callback, and sized from
        // datas.
        m_activesListgift.SortBasedOnScrollMovement();
        m_activesListgift.onInitializeItem = OnGoodsItemGift;
        InitViewGift();
    }

    public void SetRightToggle()
    {
        // myfriend maps to toggle 1; freeplayer and the initial null map to 0, the tab whose gift
        // list Awake shows.
        if (CurTabGameObj == myfriend)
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
        // Calls the base panel's parameterless Close.
        Close();
    }

    void InitView(List<ItemData> info)
    {
        m_length = info.Count;
        CurPlayerListInfo = info;
        m_activesList.ResetContent(m_length);
    }

    void InitViewGift()
    {
        // Every GodRaffleTable row becomes one gift entry; no gender filtering happens here.
        m_length2 = datas.Count;
        m_activesListgift.ResetContent(m_length2);
    }

    void OnGoodsItem(GameObject go, int realIndex, int rowIndex)
    {
        if (realIndex < 0 || realIndex >= m_length)
        {
            return;
        }

        go.name = realIndex.ToString();
        SetGoodsInfo(go);
    }

    void OnGoodsItemGift(GameObject go, int realIndex, int rowIndex)
    {
        if (realIndex < 0 || realIndex >= m_length2)
        {
            return;
        }

        go.name = realIndex.ToString();
        SetGoodsInfoGift(go);
    }

    public void SetGoodsInfo(GameObject go)
    {
        int index = Convert.ToInt32(go.name);
        ItemData item = Singleton<ItemReader>.instance.GetItem(CurPlayerListInfo[index].Id);
        if (item == null) return;

        go.transform.Find("name").GetComponent<UILabel>().text = StoreProxy.GetItemName(item);
        string iconpath = StoreProxy.GetItemIconPath(item);
        if (go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>() == null)
        {
            go.transform.Find("Texture").gameObject.AddComponent<BoxCollider>().size = new Vector3(
                go.transform.Find("Texture").GetComponent<UITexture>().width,
                go.transform.Find("Texture").GetComponent<UITexture>().height,
                1);
            go.transform.Find("Texture").gameObject.AddComponent<ItemTipsBridge>().m_AvatarView = true;
            go.transform.Find("Texture").gameObject.AddComponent<UIDragScrollView>();
            go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>().m_RegardObject
                = go.transform.Find("Texture").gameObject;
        }

        UserData.Get(go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(CurPlayerListInfo[index].Id);
        NGUIUtil.SetUITexturePath(go.transform.Find("Texture").GetComponent<UITexture>(), iconpath);
        go.GetComponent<UISprite>().spriteName = StoreProxy.GetItemRaritySpriteEx(Convert.ToUInt32(CurPlayerListInfo[index].Id));
    }

    public void SetGoodsInfoGift(GameObject go)
    {
        int index = Convert.ToInt32(go.name);
        // RoleGender 2 picks the second id in item1; any other value picks the first.
        int genderIndex = SingletonMonoBehaviour<RoleManager>.instance.RoleGender == 2u ? 1 : 0;
        ItemData item = Singleton<ItemReader>.instance.GetItem(datas[index].item1[genderIndex]);

        go.transform.Find("name").GetComponent<UILabel>().text = datas[index].Desc;
        // The title defaults to the "waitlook" string and is replaced by the item name only when
        // both lookups below succeed.
        go.transform.Find("title").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("waitlook");
        // An unknown id shows a placeholder icon and skips the tip setup.
        if (item == null)
        {
            UISetUITexturePath.Get(go.transform.Find("Texture").gameObject).SetPath("Icon/activity/what", true);
            return;
        }

        // Gift icons come from the bigicon folder, keyed by item id.
        string iconpath = "Icon/bigicon/" + item.Id;
        if (go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>() == null)
        {
            go.transform.Find("Texture").gameObject.AddComponent<BoxCollider>().size = new Vector3(
                go.transform.Find("Texture").GetComponent<UITexture>().width,
                go.transform.Find("Texture").GetComponent<UITexture>().height,
                1);
            go.transform.Find("Texture").gameObject.AddComponent<ItemTipsBridge>().m_AvatarView = true;
            // Unlike item rows, gift tips set m_NormalView to false.
            go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>().m_NormalView = false;
            go.transform.Find("Texture").gameObject.AddComponent<UIDragScrollView>();
            go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>().m_RegardObject
                = go.transform.Find("Texture").gameObject;
        }

        // A second lookup of the same id; if it fails, the title stays at its default and the icon
        // path is not set.
        ItemData detail = Singleton<ItemReader>.instance.GetItem(item.Id);
        if (detail == null) return;

        go.transform.Find("title").GetComponent<UILabel>().text = detail.Name;
        // The id is attached to the icon only if some part in paramss shares a gender bit with the
        // role; for example, role gender 2 and part gender 3 give 2 & 3 = 2, a match. If no part
        // matches, the icon keeps any id attached by an earlier use of the row.
        foreach (KeyValuePair<uint, int> pair in detail.paramss)
        {
            ItemData part = Singleton<ItemReader>.instance.GetItem(pair.Key);
            if (part == null)
                continue;
            if ((part.Gender & SingletonMonoBehaviour<RoleManager>.instance.RoleGender) != 0u)
            {
                UserData.Get(go.transform.Find("Texture").gameObject.GetComponent<ItemTipsBridge>().gameObject).obj = Convert.ToUInt32(item.Id);
                break;
            }
        }
        // The icon is set whether or not a gender match was found.
        UISetUITexturePath.Get(go.transform.Find("Texture").gameObject).SetPath(iconpath, true);
    }

    void OnSelect(GameObject go)
    {

    }

    void InvFriendState()
    {

    }

    void OnTabClick(GameObject go)
    {
        CurTabGameObj = go;
        // Each tab shows one list and hides the other: myfriend shows the item list, freeplayer
        // the gift list.
        if (go == myfriend)
        {
            Utility.Hide(m_activesListgift.gameObject);
            Utility.Show(m_activesList.gameObject, true);
        }
        else if (go == freeplayer)
        {
            Utility.Hide(m_activesList.gameObject);
            Utility.Show(m_activesListgift.gameObject, true);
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
