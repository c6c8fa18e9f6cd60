using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The avatar filter: a page of style labels to keep (several may be chosen), a page of the six
/// attributes to sort by, and a search by name. Every tap goes out through the static callbacks,
/// which AvatarStyleProxy assigns; the setters show what it hands back.
/// </summary>
public class AvatarFilterPanel : BaseDialogPanel
{
    public static Action Action_Exit;
    public static Action<int> Action_LabelClicked;
    public static Action<int, int> Action_ShowLabelItem;
    public static Action<int> Action_AttributeClicked;
    public static Action Action_OKLabel;
    public static Action Action_OKAttribute;
    public static Action<string> Action_DoSearch;
    public static Action<FilterPage> Action_FilterPage;

    /// <summary>
    /// The page tabs, one child for each FilterPage in its order, and the pages.
    /// </summary>
    public SimpleToggle m_PageToggle;
    public GameObject m_LabelPage;
    public GameObject m_AttributePage;
    public GameObject m_SearchPage;

    /// <summary>
    /// The style labels' rows: each has a "label" text and a "select" mark.
    /// </summary>
    public int m_LabelPoolCount = 12;
    public GameObject m_LabelPrefab;
    public UIWrapContentEx m_LabelList;

    /// <summary>
    /// The attributes' buttons, named 0 to 5; each has a "select" mark.
    /// </summary>
    public GameObject m_AttributeRoot;

    public UIInput m_SearchInput;
    public GameObject m_SearchBtn;
    public GameObject m_OKLabel;
    public GameObject m_OKAttribute;
    public GameObject m_Close;

    private const int ms_AttributeCount = 6;

    private readonly Dictionary<GameObject, int> m_LabelRows = new Dictionary<GameObject, int>();
    private readonly List<GameObject> m_Attributes = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();

        for (int i = 0; i < m_LabelPoolCount; ++i)
        {
            GameObject row = NGUITools.AddChild(m_LabelList.gameObject, m_LabelPrefab);
            row.name = i.ToString();
            m_LabelRows[row] = -1;
            UIEventListener.Get(row).onClick = go =>
            {
                if (Action_LabelClicked != null && m_LabelRows[go] >= 0)
                {
                    Action_LabelClicked(m_LabelRows[go]);
                }
            };
        }
        m_LabelList.SortBasedOnScrollMovement();
        m_LabelList.onInitializeItem = OnLabelItem;

        for (int i = 0; i < ms_AttributeCount; ++i)
        {
            int index = i;
            GameObject button = m_AttributeRoot.transform.Find(i.ToString()).gameObject;
            m_Attributes.Add(button);
            UIEventListener.Get(button).onClick = go =>
            {
                if (Action_AttributeClicked != null)
                {
                    Action_AttributeClicked(index);
                }
            };
        }

        foreach (FilterPage page in Enum.GetValues(typeof(FilterPage)))
        {
            // A placeholder makes the tab; a real prefab has it.
            m_PageToggle.transform.Find(page.ToString());
        }
        m_PageToggle.Init(go =>
        {
            FilterPage page = (FilterPage)go.transform.GetSiblingIndex();
            ShowPage(page);
            if (Action_FilterPage != null)
            {
                Action_FilterPage(page);
            }
        });

        UIEventListener.Get(m_SearchBtn).onClick = go =>
        {
            if (Action_DoSearch != null)
            {
                Action_DoSearch(m_SearchInput.value);
            }
        };
        UIEventListener.Get(m_OKLabel).onClick = go => Raise(Action_OKLabel);
        UIEventListener.Get(m_OKAttribute).onClick = go => Raise(Action_OKAttribute);
        UIEventListener.Get(m_Close).onClick = go =>
        {
            Close();
            Raise(Action_Exit);
        };
    }

    static void Raise(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    void OnLabelItem(GameObject go, int realIndex, int rowIndex)
    {
        if (go == null || !m_LabelRows.ContainsKey(go))
        {
            return;
        }
        int previous = m_LabelRows[go];
        m_LabelRows[go] = realIndex;
        if (Action_ShowLabelItem != null)
        {
            Action_ShowLabelItem(realIndex, previous);
        }
    }

    void ShowPage(FilterPage page)
    {
        m_LabelPage.SetActive(page == FilterPage.Label);
        m_AttributePage.SetActive(page == FilterPage.Attribute);
        m_SearchPage.SetActive(page == FilterPage.Search);
    }

    /// <summary>
    /// Opens the page, as a tap on its tab does.
    /// </summary>
    public void SetFilterToggle(FilterPage page)
    {
        m_PageToggle.ToggleButton((int)page);
        ShowPage(page);
    }

    public void SetSearchContent(string text)
    {
        m_SearchInput.value = text;
    }

    /// <summary>
    /// Lays out count label rows, from the top when rePos; each row then asks for its label.
    /// </summary>
    public void ResetLabels(int count, bool rePos)
    {
        m_LabelList.ResetContent(count, rePos, false);
    }

    /// <summary>
    /// Shows the label on the row of its index, chosen or not, if that row is on show.
    /// </summary>
    public void SetLabelItem(int index, string label, bool select)
    {
        foreach (KeyValuePair<GameObject, int> row in m_LabelRows)
        {
            if (row.Value == index && row.Key.activeSelf)
            {
                row.Key.transform.Find("label").GetComponent<UILabel>().text = label;
                row.Key.transform.Find("select").gameObject.SetActive(select);
            }
        }
    }

    /// <summary>
    /// Clears the choice of attribute.
    /// </summary>
    public void ResetAttributeLabels()
    {
        for (int i = 0; i < m_Attributes.Count; ++i)
        {
            SetAttributeLabels(i, false);
        }
    }

    /// <summary>
    /// Marks the attribute of the index chosen, or not.
    /// </summary>
    public void SetAttributeLabels(int index, bool select)
    {
        if (index < 0 || index >= m_Attributes.Count)
        {
            return;
        }
        m_Attributes[index].transform.Find("select").gameObject.SetActive(select);
    }
}
