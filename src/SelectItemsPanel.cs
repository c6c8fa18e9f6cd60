/*
 * Dialog that lets the player pick a quantity of one item from a given list of item ids, limited
 * by how many of each the player owns, and returns the choice through a callback. InitData stores
 * the ids, callback and labels. Start and every inventory change rebuild datas through
 * UpdateItemDatas and redraw the wrap list, whose rows are filled by OnRenderItemHandler. The add
 * button, the delete button and the number pad each change a row's SelectCount and call
 * SelectData, which zeroes every other row, so only one item holds a count at a time.
 * ComfirmHandler then passes the non-zero count to the callback and closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectItemsPanel : BaseDialogPanel
{

    public UIWrapContentEx m_DonateList;
    public UIButton OKBtn;

    private Action<Dictionary<uint, int>> SelectCallBack;
    public List<SelectItemData> datas = new List<SelectItemData>();
    private SelectItemData currentSelectedData;
    /// <summary>
    /// Starts as an empty array, so UpdateItemDatas yields an empty list if no ids were given.
    /// </summary>
    private uint[] itemIdList = new uint[0];
    private bool firstSetItem = true;

    void InitData(UIData<UIData> data)
    {
        SelectCallBack = data.data.SelectCallBack;
        itemIdList = data.data.itemIdList;
        // A null title falls back to the "send" string-table item.
        UILabel item = GameUtils.GetComponentInChildrenByName<UILabel>(gameObject, "Title");
        if (data.data.title != null)
        {
            item.text = data.data.title;
        }
        else
        {
            item.text = Singleton<StringTableReader>.instance.GetItem("send");
        }

        if (data.data.oklabel != null)
        {
            // The OK button's label child is looked up by the lowercase name "label".
            UILabel okbtnlabel = GameUtils.GetComponentInChildrenByName<UILabel>(OKBtn, "label");
            okbtnlabel.text = data.data.oklabel;
        }
    }

    private void UpdateItemDatas()
    {
        // Old entries are indexed by item id so a rebuild keeps their selected counts. For
        // example, item 5 with SelectCount 2 still has 2 after an inventory change, while its
        // totalCount is re-read.
        Dictionary<uint, SelectItemData> d = new Dictionary<uint, SelectItemData>();
        foreach (SelectItemData data in datas)
        {
            Util.TryAddValue(d, data.ItemId, data);
        }

        datas.Clear();
        // The rebuilt list follows itemIdList order; ids the item table does not know are dropped.
        foreach (uint itemId in itemIdList)
        {
            ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
            if (item != null)
            {
                SelectItemData outData;
                if (d.ContainsKey(itemId))
                {
                    outData = d[itemId];
                }
                else
                {
                    outData = new SelectItemsPanel.SelectItemData();
                    outData.SelectCount = 0;
                }
                outData.ItemId = itemId;
                outData.totalCount = Singleton<ItemProxy>.instance.GetItemCountByItemID((int)itemId);
                datas.Add(outData);
            }
        }
        firstSetItem = false;
    }

    public void ComfirmHandler()
    {
        // Only items with a positive count go into the result.
        Dictionary<uint, int> dic = new Dictionary<uint, int>();
        foreach (SelectItemData data in datas)
        {
            if (data.SelectCount > 0)
            {
                dic.Add(data.ItemId, data.SelectCount);
            }
        }

        //当前赠送未开放多种物品
        if (dic.Count > 0)
        {
            // More than one item with a count shows the "Single_Gift" message and returns without
            // closing.
            if (dic.Count > 1)
            {
                Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("Single_Gift"));
                return;
            }

            // The callback runs at most once and is cleared before the dialog closes.
            if (SelectCallBack != null)
            {
                SelectCallBack(dic);
                SelectCallBack = null;
            }
        }
        // Closing also happens when nothing was chosen, in which case the callback is not called.
        Close();
    }

    protected override void Awake()
    {
        base.Awake();
        m_DonateList.SortBasedOnScrollMovement();
        m_DonateList.onInitializeItem = OnRenderItemHandler;

        // Inventory changes rebuild the data and redraw; OnDestroy removes this subscription.
        Singleton<ItemProxy>.instance.ItemChangeHandler += this.ItemChangeHandler;
        EventDelegate.Add(OKBtn.onClick, new EventDelegate.Callback(this.ComfirmHandler));
    }

    private void ItemChangeHandler()
    {
        UpdateItemDatas();
        UpdataList(false);
    }

    void OnDestroy()
    {
        Singleton<ItemProxy>.instance.ItemChangeHandler -= this.ItemChangeHandler;
    }

    void Start()
    {
        UpdateItemDatas();
        // Only this first fill passes reset true; later redraws pass false.
        UpdataList(true);
    }

    void UpdataList(bool reset)
    {
        m_DonateList.ResetContent(datas.Count, reset, false);
    }

    private void OnRenderItemHandler(GameObject go, int realIndex, int rowIndex)
    {
        if (go == null)
        {
            return;
        }

        // Indices outside datas, which the wrap list can request, leave the row as it is.
        if (realIndex < 0 || realIndex >= datas.Count)
            return;
        SelectItemData selectItem = datas[realIndex];

        ItemData itemData = Singleton<ItemReader>.instance.GetItem(selectItem.ItemId);

        string iconPath = StoreProxy.GetItemIconPath(itemData);

        //图标显示
        UITexture icon = GameUtils.GetComponentInChildrenByName<UITexture>(go, "icon");
        NGUIUtil.SetUITexturePath(icon, iconPath);
        ItemTipsBridge.Get(icon.gameObject);
        // The icon holds the item id in UserData, next to the tips bridge added on it.
        UserData.Get(icon.gameObject).obj = itemData.Id;

        //name
        UILabel nameLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "nameLabel");
        nameLabel.text = itemData.Name;

        //count
        UILabel totalCount = GameUtils.GetComponentInChildrenByName<UILabel>(go, "totalCount");
        totalCount.text = selectItem.totalCount.ToString();

        //添加
        UIButton btn = GameUtils.GetComponentInChildrenByName<UIButton>(go, "addBtn");
        // Holding the add button repeats AddItemClickhandler; it returns false when nothing was
        // added.
        RepeatButton.Get(btn.gameObject).onRepeat = AddItemClickhandler;
        //按下开始 抬起结束 持续按下
        UserData.Get(btn.gameObject).obj = selectItem;
        UIGrayWidget.Get(btn.gameObject).Gray = false;

        //删除
        UIButton deleteBtn = GameUtils.GetComponentInChildrenByName<UIButton>(go, "deleteBtn");
        // Both branches wire the same handler; the delete button is only grayed when the count is
        // already zero.
        if (selectItem.SelectCount <= 0)
        {
            UserData.Get(deleteBtn.gameObject).obj = selectItem;
            UIEventListener.Get(deleteBtn.gameObject).onClick = DeleteItemClickhandler;
            UIGrayWidget.Get(deleteBtn.gameObject).Gray = true;
        }
        else
        {
            UserData.Get(deleteBtn.gameObject).obj = selectItem;
            UIEventListener.Get(deleteBtn.gameObject).onClick = DeleteItemClickhandler;
            UIGrayWidget.Get(deleteBtn.gameObject).Gray = false;
        }

        //输入框
        GameObject inputBk = GameUtils.FindGameObjectInChildrenByName(go, "inputbk");
        UILabel inputLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "selectCount");
        inputLabel.text = selectItem.SelectCount.ToString();
        UserData.Get(inputBk.gameObject).obj = selectItem;
        // Tapping the count field opens a number pad for typing a count directly.
        UIEventListener.Get(inputBk).onClick = ShowNumPad;
    }

    void ShowNumPad(GameObject go)
    {
        // The pad is placed at the field's position in this panel's local space.
        Vector3 pos = transform.InverseTransformPoint(go.transform.position);
        Singleton<NumberBoardProxy>.instance.BeginNumber(3, string.Empty, pos, new Vector3(30, 30, 0), delegate(string countStr)
        {
            int count = 0;
            // Unparsable input becomes 0.
            int.TryParse(countStr, out count);
            UILabel inputLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "selectCount");
            // The label first shows the raw typed number; the list redraw below replaces it with
            // the clamped count.
            inputLabel.text = count.ToString();
            SelectItemData selectItemData = (SelectItemData)UserData.Get(go).obj;
            // Typing the current count does nothing. Otherwise the count is clamped to
            // 0..totalCount; for example with totalCount 4, typing 9 sets 4 and shows the
            // not-enough message.
            if (selectItemData.SelectCount != count)
            {
                if (count < 0)
                {
                    count = 0;
                }
                if (count > selectItemData.totalCount)
                {
                    count = selectItemData.totalCount;
                    Singleton<MessageBoxManager>.instance.ShowStringTableMessage("not_enoughcount_buy");
                }
                selectItemData.SelectCount = count;
                SelectData(selectItemData);
                UpdataList(false);
            }
        }
        , null);
    }

    void OnTextInputChangeHandler()
    {
        int count = 0;
        int.TryParse(UIInput.current.value, out count);
        SelectItemData selectItemData = (SelectItemData)UserData.Get(UIInput.current.gameObject).obj;
        if (selectItemData.SelectCount != count)
        {
            if (count < 0)
            {
                count = 0;
            }
            if (count > selectItemData.totalCount)
            {
                count = selectItemData.totalCount;
            }
            selectItemData.SelectCount = count;
            SelectData(selectItemData);
            UpdataList(false);
        }
    }

    private void SelectData(SelectItemData data)
    {
        // For example, with A at 2 and B at 0, adding one to B gives B 1 and A 0.
        currentSelectedData = data;
        foreach (SelectItemData d in datas)
        {
            if (d != currentSelectedData)
            {
                d.SelectCount = 0;
            }
        }
    }

    bool AddItemClickhandler(GameObject go)
    {
        SelectItemData data = (SelectItemData)UserData.Get(go).obj;
        // At the owned maximum, the buy panel for this item opens instead and no count is added.
        if (data.SelectCount >= data.totalCount)
        {
            Singleton<ItemTipsProxy>.instance.ItemBuyItemPanel(data.ItemId);
            return false;
        }
        data.SelectCount += 1;
        SelectData(data);
        UpdataList(false);
        return true;
    }
    private void DeleteItemClickhandler(GameObject go)
    {
        SelectItemData data = (SelectItemData)UserData.Get(go).obj;
        // At zero the delete button does nothing.
        if (data.SelectCount > 0)
        {
            data.SelectCount -= 1;
            SelectData(data);
            UpdataList(false);
        }
    }

    /// <summary>
    /// Per-item row state: SelectCount is the chosen amount and totalCount is the amount owned,
    /// re-read from inventory on each rebuild.
    /// </summary>
    public class SelectItemData
    {
        public uint ItemId;
        public int SelectCount;
        public int totalCount;
    }

    /// <summary>
    /// Settings passed to InitData; null title or oklabel keeps the default texts.
    /// </summary>
    public class UIData
    {
        public uint[] itemIdList;
        public Action<Dictionary<uint, int>> SelectCallBack;
        public string title;
        public string oklabel;
    }
}
