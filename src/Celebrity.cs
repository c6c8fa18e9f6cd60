/*
 * Shows a donation dialog for one role, with a scrolling list of items whose donate counts are
 * raised or lowered through static callbacks. List rows are wired on first use in OnDonateItem,
 * which records the data index each recycled row shows and asks Action_ShowDonateItem to fill it
 * through SetDonateItem. Confirming sends the stored index and role id, then closes. While the
 * panel is open, any item change rebuilds the list with the last count.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class Celebrity : BaseDialogPanel
{
	/// <summary>
	/// The listener returns a bool for each repeat step of add or delete, and that result is handed
	/// back to RepeatButton.
	/// </summary>
	public static event Func<int, int, bool> Action_NumberChanged;
	public static event Action<int, Vector3> Action_BegingInput;
    public static event Action<int, int> Action_ShowDonateItem;
    public static event Action<int, long> Action_Conform;
    public UITable m_Table;

    public GameObject m_Exit;
    public GameObject m_Conform;

    public UIWrapContentEx m_DonateList;

    public UILabel m_roleName;
    public UILabel m_Num;

    /// <summary>
    /// These three fields are set by SetGuildSize; count is reused by UpdateInfo, and m_CurIndex
    /// and m_CurRoleId are sent on confirm.
    /// </summary>
    private long m_CurRoleId;
    private int m_CurIndex;
    private int count;

    class DonateItem
    {

        public UILabel name;
        public UITexture icon;
        public UILabel totalCount;
        public UILabel donateCount;
        public GameObject add;
        public GameObject delete;
        public GameObject inputbk;

        public int index;
        public uint id;
    }

    private Dictionary<GameObject, DonateItem> m_DonateItems = new Dictionary<GameObject, DonateItem>();
    /// <summary>
    /// Maps a data index to the row last given it; entries are overwritten, not removed, as rows
    /// are recycled.
    /// </summary>
    private Dictionary<int, GameObject> m_DonateItemIndexs = new Dictionary<int, GameObject>();

    public void InitWidgets()
    {
        UIEventListener.Get(m_Exit).onClick += (GameObject go) =>
             {
                 Close();
             };

        UIEventListener.Get(m_Conform).onClick += (GameObject go) =>
             {
                 Action_Conform(m_CurIndex, m_CurRoleId);
                 Close();
             };

        m_DonateList.onInitializeItem = OnDonateItem;
    }
    public void SetGuildSize(int iCount, long Roleid,int index)
    {
        // The list is reset before the role and index are stored; the count is kept so an item
        // change can rebuild the same number of rows.
        m_DonateList.ResetContent(iCount, true, false);
        m_CurRoleId = Roleid;
		NGUIUtil.SetRoleName(m_roleName, m_CurRoleId, string.Empty, false);
		        m_CurIndex = index;

        // This requests a table re-layout, which takes effect on the next update rather than right
        // away.
        m_Table.repositionNow = true;
        count = iCount;

    }

	private void UpdateInfo()
	{
		m_DonateList.ResetContent(count, true, false);
	}

    public void SetSearchID(int index, string id)
    {
        if (!m_DonateItemIndexs.ContainsKey(index))
            return;
    }

    private void InitDonateItem(GameObject go)
    {
        DonateItem item = new DonateItem();

        item.name = go.transform.FindChild("name").GetComponent<UILabel>();
        item.icon = go.transform.FindChild("icon").GetComponent<UITexture>();
        item.totalCount = go.transform.FindChild("count").GetComponent<UILabel>();
        item.donateCount = go.transform.FindChild("inputbk/count").GetComponent<UILabel>();
        item.add = go.transform.FindChild("add").gameObject;
        item.delete = go.transform.FindChild("delete").gameObject;
        item.inputbk = go.transform.FindChild("inputbk").gameObject;

        // Each handler captures the row root go and looks up its index at the time of the event,
        // because the row is reused for other entries as the list scrolls.
        RepeatButton.Get(item.add).onRepeat = (GameObject go1) =>
        {
            if (m_DonateItems.ContainsKey(go))
            {
                return Action_NumberChanged(m_DonateItems[go].index, 1);
            }
            return false;
        };

        RepeatButton.Get(item.delete).onRepeat = (GameObject go1) =>
        {
            if (m_DonateItems.ContainsKey(go))
            {
                return Action_NumberChanged(m_DonateItems[go].index, -1);
            }
            return false;
        };

        UIEventListener.Get(item.inputbk).onClick = (go1) =>
        {
            if (m_DonateItems.ContainsKey(go))
            {
                Vector3 kLocalPos = transform.InverseTransformPoint(go1.transform.position);
                Action_BegingInput(m_DonateItems[go].index, kLocalPos);
            }
        };

        // The row is registered after its handlers, and OnDonateItem then sets its index.
        m_DonateItems.Add(go, item);
    }

    private void OnDonateItem(GameObject go, int realIndex, int rowIndex)
    {
        if (null == go)
            return;

        int prevIndex = -1;
        // Rows are wired the first time they are placed, so prevIndex stays -1 for them.
        if (!m_DonateItems.ContainsKey(go))
        {
            InitDonateItem(go);
        }
        else
        {
            prevIndex = m_DonateItems[go].index;
        }
        m_DonateItemIndexs[realIndex] = go;
        m_DonateItems[go].index = realIndex;

        if (null != Action_ShowDonateItem)
            Action_ShowDonateItem(realIndex, prevIndex);
    }

    public void SetCur(int num)
    {
        m_Num.text = num.ToString();
        m_Table.repositionNow = true;
    }

    public void SetDonateItem(int iIndex, string name, string icon, string totalCount, string donateCount, uint id)
    {
        if (!m_DonateItemIndexs.ContainsKey(iIndex))
            return;

        if (!m_DonateItems.ContainsKey(m_DonateItemIndexs[iIndex]))
            return;

        DonateItem item = m_DonateItems[m_DonateItemIndexs[iIndex]];

        item.name.text = name;
        NGUIUtil.SetUITexturePath(item.icon, icon);
        // The ItemTipsBridge sits on the icon's own GameObject, so the id stored here is the same
        // UserData that the click handler reads from go1.
        UserData.Get(item.icon.GetComponent<ItemTipsBridge>().gameObject).obj = id;
        // The handler is replaced on each fill and reads the id at click time, so a recycled row
        // opens the item it currently shows.
        UIEventListener.Get(item.icon.gameObject).onClick = (go1) =>
            {
                Singleton<ItemDropProxy>.instance.ItemDrop((uint)UserData.Get(go1).obj);

            };
        item.totalCount.text = totalCount;
        item.donateCount.text = donateCount;
        item.id = id;

    }
	
	protected override void Awake()
    {
        base.Awake();
		// Each Awake adds this subscription and Close removes it, so item changes rebuild the list
		// only while the dialog is open.
		Singleton<ItemProxy>.instance.ItemChangeHandler += UpdateInfo;
		InitWidgets();
    }

	public override void Close ()
	{
		Singleton<ItemProxy>.instance.ItemChangeHandler -= UpdateInfo;
		base.Close ();
	}
}
