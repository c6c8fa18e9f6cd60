/*
 * Shows a scrolling list of activities, hosts activity pages under m_PageRoot, and reports
 * rendering and selection through static events. When the wrap-content list binds a row object to
 * a data index, OnActivityItem caches that object's widgets on first sight, records the
 * index-to-object mapping and raises Action_ShowActivityItem; outside code answers with
 * SetActivityItem. A click, or SelectItem by index, goes through ClickedActivityItem. That method
 * re-enables the previously selected button, disables the new one and raises
 * Action_ActivitySelected. m_SelectActivityIndex holds the current selection and ResetActivitys
 * clears it.
 */
using SDO;
using System;
using System.Collections.Generic;
using UnityEngine;

public class OpenActivityPanel : BaseDialogPanel
{
    public GameObject m_Exit;
    public UIWrapContentEx m_ActivityList;
    private GameObject masktop;
    public GameObject m_PageUp;
    public GameObject m_PageDown;
    public GameObject mask;
    public GameObject m_PageRoot;
    public UILabel m_Time;
    public UILabel m_OpenSoon;

    public UITexture Bgtx;
    public UITexture BgClose;
    /// <summary>
    /// int.MaxValue marks "no selection", so ClickedActivityItem finds no earlier button to
    /// re-enable.
    /// </summary>
    private int m_SelectActivityIndex = int.MaxValue;

    /// <summary>
    /// 反初始化方法
    /// </summary>
    public static event Action Action_Destroy;
    /// <summary>
    /// 退出函数委托
    /// </summary>
    public static event Action Action_Exit;
    /// <summary>
    /// 活动选择的委托
    /// </summary>
    public static event Action<int> Action_ActivitySelected;

    public static event Action<int, int> Action_ShowActivityItem;

    /// <summary>
    /// The first map goes from each pooled row object to its cached widgets; the second goes from a
    /// data index to the object it was last bound to. Rebinding writes the new index key without
    /// removing the object's earlier key.
    /// </summary>
    private Dictionary<GameObject, ActivityItem> m_ActivityItems = new Dictionary<GameObject, ActivityItem>();
    private Dictionary<int, GameObject> m_ActivityItemIndexs = new Dictionary<int, GameObject>();
    /// <summary>
    /// 所有Panel页面的初始化方法
    /// </summary>
    public void InitWidgets()
    {

        if (m_Inited)
        {
            return;
        }
        UIEventListener.Get(m_PageUp).onClick += (go) =>
        {
            // Each page click scrolls by three item spacings, with 12 passed as the drag's second
            // argument.
            m_ActivityList.Drag(new Vector3(0, 3 * m_ActivityList.itemYSpace, 0), 12);
        };
        UIEventListener.Get(m_PageDown).onClick += (go) =>
        {
            m_ActivityList.Drag(new Vector3(0, -3 * m_ActivityList.itemYSpace, 0),12);
        };
        m_ActivityList.onInitializeItem = OnActivityItem;
        // The page buttons are hidden when the list reaches an end, and nothing in this class
        // shows them again.
        m_ActivityList.onListOnTop= (bool b)=>{
            m_PageUp.SetActive(false);
        };
        m_ActivityList.onListOnBottom= (bool b)=>{
            m_PageDown.SetActive(false);
        };
        m_Inited = true;

    }
    /// <summary>
    /// 关闭页面
    /// </summary>
    public override void Close()
    {
        Action_Exit();
        base.Close();
    }
    /// <summary>
    /// 修改遮盖
    /// </summary>
    /// <param name="ismask"></param>
    public void SetMask(bool ismask)
    {
        mask.SetActive(ismask);
        if (masktop == null)
        {
            masktop = new GameObject();
            masktop = GameObject.Instantiate(mask) as GameObject;
            masktop.SetActive(false);
            Transform gotran = masktop.transform;
            // The copy goes under the TopMenu child with the original mask's rotation and scale.
            // It is built on the first call and only toggled on later calls.
            gotran.parent = base.transform.Find("TopMenu");
            gotran.localPosition = Vector3.zero;
            gotran.localRotation = mask.transform.localRotation;
            gotran.localScale = mask.transform.localScale;
        }
        masktop.SetActive(ismask);
    }

    private class ActivityItem
    {
        public GameObject root;
        public UIButton btn;
        public UITexture icon;
        public UILabel value;
        public RedPoint m_RedPoint;
        public int index;
    }
    public void SelectItem(int index)
    {
        if (m_ActivityItemIndexs.ContainsKey(index))
        {
            ClickedActivityItem(m_ActivityItemIndexs[index]);
        }
    }
    /// <summary>
    /// 重置所有的活动物品
    /// </summary>
    /// <param name="iCount"></param>
    public void ResetActivitys(int iCount,bool rePos)
    {
        m_SelectActivityIndex = int.MaxValue;
        m_ActivityList.ResetContent(iCount,rePos,false);
    }

    private void ClickedActivityItem(GameObject go)
    {
        // Before the selection moves, the old selection's button is re-enabled if its index still
        // maps to a known object. A disabled button is how the selected row is shown.
        if (m_ActivityItemIndexs.ContainsKey(m_SelectActivityIndex) && m_ActivityItems.ContainsKey(m_ActivityItemIndexs[m_SelectActivityIndex]))
        {
            ActivityItem tpActivity = m_ActivityItems[m_ActivityItemIndexs[m_SelectActivityIndex]];
            tpActivity.btn.isEnabled = true;
        }
        if (m_ActivityItems.ContainsKey(go))
        {
            ActivityItem tpActivity = m_ActivityItems[go];
            // The index comes from the cached item, so after a row object is rebound the selection
            // follows its current data index.
            m_SelectActivityIndex = tpActivity.index;
            tpActivity.btn.isEnabled = false;
            if (Action_ActivitySelected != null)
            {
                Action_ActivitySelected(m_SelectActivityIndex);
            }
        }
    }

    private void InitActivityItem(GameObject go)
    {
        ActivityItem tpActivity = new ActivityItem();
        tpActivity.root = go;
        tpActivity.btn = go.GetComponent<UIButton>();
        tpActivity.icon = go.transform.FindChild("icon").GetComponent<UITexture>();
        tpActivity.value = go.transform.FindChild("value").GetComponent<UILabel>();
        tpActivity.m_RedPoint = go.GetComponent<RedPoint>();

        UIEventListener.Get(go).onClick += ClickedActivityItem;
        m_ActivityItems.Add(go, tpActivity);

    }
    private void OnActivityItem(GameObject go, int realIndex, int rowIndex)
    {
        if (go == null)
        {
            return;
        }
        // -1 is passed as the tip argument on every bind.
        int tpTip = -1;
        if (!m_ActivityItems.ContainsKey(go))
        {
            InitActivityItem(go);
        }
        
        // Example: if object A moves from index 2 to index 7 while scrolling, key 7 is added for A
        // and A's index becomes 7, while key 2 still maps to A.
        m_ActivityItemIndexs[realIndex] = go;
        m_ActivityItems[go].index = realIndex;
        Action_ShowActivityItem(realIndex,tpTip);
    }
    /// <summary>
    /// 设置时间
    /// </summary>
    /// <param name="strTime"></param>
    public void SetTime(string strTime)
    {
        m_Time.text = strTime;
    }

    public void SetTips(int iIndex, bool hasTip)
    {
    }

    public void SetActivityItem(int iIndex, string icon, string value,bool hasTip, bool bSelected,ActivityAllInfokey RedPoint)
    {
        if (!m_ActivityItemIndexs.ContainsKey(iIndex))
        {
            return;
        }
        if (!m_ActivityItems.ContainsKey(m_ActivityItemIndexs[iIndex]))
        {
            return;
        }
        ActivityItem tpItem = m_ActivityItems[m_ActivityItemIndexs[iIndex]];
        tpItem.value.text = value;
        UISetUITexturePath.Get(tpItem.icon.gameObject).notFoundPath = "Icon/acticon/activity32";
        UISetUITexturePath.Get(tpItem.icon.gameObject).SetPath("Icon/acticon/" + icon, true);
        tpItem.root.name = RedPoint.type.ToString();
        // The red point id combines both enum values as type plus bigtype times 100, so bigtype 3
        // with type 5 gives 305.
        tpItem.m_RedPoint.EnumChange((int)RedPoint.type + (int)RedPoint.bigtype * 100);
        tpItem.m_RedPoint.autoPosition = false;
        // A selected row is drawn as a disabled button, the same way ClickedActivityItem shows it.
        // This records the selection without raising Action_ActivitySelected.
        tpItem.btn.isEnabled = !bSelected ;
        if (bSelected)
        {
            m_SelectActivityIndex = iIndex;
        }
    }

    public void AddPage(GameObject page)
    {
        UIPanel p = page.GetComponent<UIPanel>();
        if (p != null)
        {
            // Added pages get panel depth 1 before they are reparented and shown. Pages without a
            // UIPanel keep their own depth.
            p.depth = 1;
        }
        Addchild(page, m_PageRoot);
        page.SetActive(true);
    }
    public void HideAllPage()
    {
        // Pages are only hidden, not removed, so a page added once stays under m_PageRoot.
        for (int i = m_PageRoot.transform.childCount - 1; i >= 0; --i)
        {
            m_PageRoot.transform.GetChild(i).gameObject.SetActive(false);
        }
    }
    public void SetOpenSoon(bool bActive)
    {
        m_OpenSoon.gameObject.SetActive(bActive);
    }
    private void Addchild(GameObject child, GameObject parent)
    {
        Transform gotran = child.transform;
        gotran.parent = parent.transform;
        gotran.localPosition = Vector3.zero;
        gotran.localRotation = Quaternion.identity;
        gotran.localScale = Vector3.one;
        child.layer = parent.layer;
    }
    protected override void Awake()
    {
        base.Awake();
        InitWidgets();
        // The mask starts hidden; SetMask turns it and its top-menu copy on and off together.
        mask.SetActive(false);
    }

    void OnDestroy()
    {
        if (Action_Destroy != null)
        {
            Action_Destroy();
        }
    }
    void Start()
    {
    }

    void Update()
    {
    }
}
