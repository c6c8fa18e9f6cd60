/*
 * Runs a box-selection dialog whose list rows, OK and close buttons and filter tabs report back
 * only through static delegates. Start calls InitWidgets once, which builds the row pool through
 * WrapContentImpl, wires the two buttons and collects up to twenty filter tab labels.
 * ResetFilterLabel and ResetFilterCount then show only as many tabs as there are labels or as the
 * count allows.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class OpenBoxSelectPanel : BaseDialogPanel
{
    public static System.Action Action_OK;
    public static System.Action Action_CLOSE;
    public static System.Action<int> Action_Select;

    public int m_GoodsPoolCount;
    public GameObject m_GoodsPrefab;
    public UIWrapContentEx m_GoodsList;
    public WrapContentImpl<BoxItemSelect> m_BoxItems = new WrapContentImpl<BoxItemSelect>();

    public GameObject m_Close;
    public GameObject m_OK;

    //选择翻页Tab
    public SimpleToggle m_FilterToggle;
    public static System.Action<int> Action_FilterPage;
    List<UILabel> m_Labels=new List<UILabel>();
    public void InitWidgets()
    {
        if (m_Inited)
        {
            return;
        }

        //预设滚动表格生成
        m_BoxItems.Init(m_GoodsPoolCount, m_GoodsPrefab, m_GoodsList, QuickGoodsItem,true);

        //关闭页面按钮
        UIEventListener.Get(m_Close).onClick = (go1) =>
        {
            // Assigning with = rather than += replaces any click handler already on these buttons.
            Close();
            if (Action_CLOSE != null)
                Action_CLOSE();
        };

        //确定按钮
        UIEventListener.Get(m_OK).onClick = (go1) =>
        {
            if (Action_OK != null)
                Action_OK();
        };
        InitFilterToggle();

        m_Inited = true;
    }
    public void ResetFilterCount(int count)
    {
        for (int i = 0; i < m_Labels.Count; i++)
        {
            // Tabs at positions below count are shown and the rest are hidden; only tabs whose
            // label was collected are touched.
            m_FilterToggle.SetButtonActive(i, i < count);
        }
    }
    public void ResetFilterLabel(List<string> labels)
    {
        for (int i = 0; i < m_Labels.Count; i++)
        {
            m_FilterToggle.SetButtonActive(i, i<labels.Count);
            if (i < labels.Count)
            {
                m_Labels[i].text = labels[i];
            }
        }
    }
    private void InitFilterToggle()
    {
        m_FilterToggle.Init(delegate(GameObject go)
        {
            int index = (int)UserData.Get(go).obj;
            if (Action_FilterPage != null)
                Action_FilterPage(index);
        });
        // Tabs are looked up by the child names "1", "2" and so on. The scan stops at the first
        // missing button, Label child or UILabel, so tabs after a gap are never registered. Each
        // tab stores its zero-based position in UserData, and the toggle callback reads it back as
        // the page index.
        for (int i = 0; i < 20; i++)
        {
            Transform button = m_FilterToggle.gameObject.transform.Find(string.Format("{0}", i + 1));
            if (null == button)
                break;
            UserData.Get(button.gameObject).obj = i;
            Transform labelTran = button.Find("Label");
            if (null == labelTran)
                break;
            UILabel tLabel = labelTran.GetComponent<UILabel>();
            if (null == tLabel)
                break;
            m_Labels.Add(tLabel);
        }
    }


    private void QuickGoodsItem(BoxItemSelect item)
    {
        //子物体点击                
        UIEventListener.Get(item.root.gameObject).onClick = (go1) =>
        {
            if (Action_Select != null)
            {
                // The row's index is read from the "index" entry of its UserData when the row is
                // clicked, not captured when the handler is attached.
                int index = (int)UserData.Get(item.root.gameObject).datas["index"];
                Action_Select(index);
            }
        };
    }



    void Start()
    {
        InitWidgets();
    }
}
