using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A page with a UIWrapContentEx list, set up once (on Awake or on first use), that keeps which
/// position each row of the list shows, so that the page fills a row by its position.
/// </summary>
public abstract class WrapListPage : MonoBehaviour
{
    private bool m_Inited;
    private Dictionary<int, GameObject> m_IndexRows = new Dictionary<int, GameObject>();
    private Dictionary<GameObject, int> m_RowIndexes = new Dictionary<GameObject, int>();

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Sets the page up the first time it is called; later calls do nothing.
    /// </summary>
    protected void Init()
    {
        if (m_Inited)
        {
            return;
        }
        m_Inited = true;
        OnInit();
    }

    /// <summary>
    /// Hooks up the list and the buttons of the page.
    /// </summary>
    protected abstract void OnInit();

    /// <summary>
    /// Binds the row to the position and returns the position it showed before, or -1 for a new
    /// row.
    /// </summary>
    protected int BindRow(GameObject go, int realIndex)
    {
        int prevIndex;
        GameObject prevRow;
        if (!m_RowIndexes.TryGetValue(go, out prevIndex))
        {
            prevIndex = -1;
        }
        else if (m_IndexRows.TryGetValue(prevIndex, out prevRow) && prevRow == go)
        {
            m_IndexRows.Remove(prevIndex);
        }
        m_RowIndexes[go] = realIndex;
        m_IndexRows[realIndex] = go;
        return prevIndex;
    }

    /// <summary>
    /// The row showing the position, if one does.
    /// </summary>
    protected bool TryGetRow(int index, out GameObject row)
    {
        return m_IndexRows.TryGetValue(index, out row);
    }

    /// <summary>
    /// The position the row shows, if it was ever bound.
    /// </summary>
    protected bool TryGetIndex(GameObject row, out int index)
    {
        return m_RowIndexes.TryGetValue(row, out index);
    }

    /// <summary>
    /// The position a bound row shows.
    /// </summary>
    protected int RowIndex(GameObject row)
    {
        return m_RowIndexes[row];
    }
}
