using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A page of rules: a title, then lines of text and rows made from prefabs, stacked from the top of
/// a scroll view, each below the one before with its own space above it.
/// </summary>
public class CommonRulePanel : BaseDialogPanel
{
    public UILabel m_Title;
    public UIScrollView m_ScrollView;

    /// <summary>
    /// Where the lines go; its origin is the top of the page.
    /// </summary>
    public GameObject m_Content;

    /// <summary>
    /// The label copied for each line of text.
    /// </summary>
    public UILabel m_Label;
    public GameObject m_Close;

    readonly List<GameObject> m_Lines = new List<GameObject>();

    /// <summary>
    /// The top of the next line, below the origin (a negative y).
    /// </summary>
    float m_Bottom;

    protected override void Awake()
    {
        base.Awake();
        m_Label.gameObject.SetActive(false);
        UIEventListener.Get(m_Close).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// Empties the page and its title.
    /// </summary>
    public void ResetView()
    {
        foreach (GameObject line in m_Lines)
        {
            Destroy(line);
        }
        m_Lines.Clear();
        m_Bottom = 0f;
        if (m_Title != null)
        {
            m_Title.text = string.Empty;
        }
    }

    public void SetTitle(string title)
    {
        m_Title.text = title;
    }

    /// <summary>
    /// A line of text spaceY below the last, in its colour, size and alignment; its height follows
    /// its text.
    /// </summary>
    public void AddLabel(string desc, int spaceY, Color color, int fontSize, UIWidget.Pivot align = UIWidget.Pivot.TopLeft)
    {
        GameObject go = NGUITools.AddChild(m_Content, m_Label.gameObject);
        go.SetActive(true);
        UILabel label = go.GetComponent<UILabel>();
        label.pivot = align;
        label.overflowMethod = UILabel.Overflow.ResizeHeight;
        label.fontSize = fontSize;
        label.color = color;
        label.text = desc;
        Place(go, spaceY, label.height);
    }

    /// <summary>
    /// A row made from the prefab, spaceY below the last; returns it so the caller can fill it.
    /// </summary>
    public GameObject AddPrefab(GameObject prefab, int spaceY = 0)
    {
        GameObject go = NGUITools.AddChild(m_Content, prefab);
        go.SetActive(true);
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(go.transform);
        Place(go, spaceY, bounds.size.y);
        return go;
    }

    /// <summary>
    /// The page is complete: the view goes back to its top.
    /// </summary>
    public void EndScrollView()
    {
        if (m_ScrollView != null)
        {
            m_ScrollView.ResetPosition();
        }
    }

    void Place(GameObject go, int spaceY, float height)
    {
        m_Bottom -= spaceY;
        Vector3 pos = go.transform.localPosition;
        go.transform.localPosition = new Vector3(pos.x, m_Bottom, pos.z);
        m_Bottom -= height;
        go.name = m_Lines.Count.ToString();
        m_Lines.Add(go);
    }
}
