using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The post setting of the guild's management tab: the guild's posts (icon, members against the
/// post's places, name, and a button to rename it) and the powers of the post selected, each
/// switched on or off by a tap when the player may change it. The proxy fills the rows when the
/// lists ask for them (the position, and the position the row showed before or -1).
/// </summary>
public class GuildPostList : MonoBehaviour
{
    public static event Action<int, int> Action_ShowPostItem;
    public static event Action<int> Action_SelectPost;
    public static event Action<int, int> Action_ShowPowerItem;
    public static event Action<int> Action_SelectPower;
    public static event Action<int> Action_ChangeName;

    /// <summary>
    /// The posts; each row has the sprite "icon", the labels "count" and "name", the mark
    /// "selected" and the button "rename".
    /// </summary>
    public UIWrapContentEx m_PostList;

    /// <summary>
    /// The powers; each row has the labels "title" and "desc" and the toggle "toggle".
    /// </summary>
    public UIWrapContentEx m_PowerList;

    /// <summary>
    /// The player's own post.
    /// </summary>
    public UILabel m_MyPostLabel;

    private bool m_Inited;
    private Dictionary<int, GameObject> m_PostRows = new Dictionary<int, GameObject>();
    private Dictionary<GameObject, int> m_PostIndexes = new Dictionary<GameObject, int>();
    private Dictionary<int, GameObject> m_PowerRows = new Dictionary<int, GameObject>();
    private Dictionary<GameObject, int> m_PowerIndexes = new Dictionary<GameObject, int>();
    /// <summary>
    /// The powers the player may change, by position.
    /// </summary>
    private HashSet<int> m_EnabledPowers = new HashSet<int>();
    private int m_PostCount;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (m_Inited)
        {
            return;
        }
        m_Inited = true;
        m_PostList.onInitializeItem = OnPostItem;
        m_PowerList.onInitializeItem = OnPowerItem;
    }

    public void ResetPosts(int count)
    {
        Init();
        m_PostCount = count;
        m_PostList.ResetContent(count, false, true);
    }

    public void ResetPowers(int count)
    {
        Init();
        m_EnabledPowers.Clear();
        m_PowerList.ResetContent(count, false, true);
    }

    public void SetMyPro(string post)
    {
        m_MyPostLabel.text = post;
    }

    /// <summary>
    /// Fills the row showing the post's position, if one does: the post's number names its icon.
    /// </summary>
    public void SetPostItem(int index, string postIndex, string members, string name, bool selected)
    {
        GameObject row;
        if (!m_PostRows.TryGetValue(index, out row))
        {
            return;
        }
        row.transform.Find("icon").GetComponent<UISprite>().spriteName = postIndex;
        row.transform.Find("count").GetComponent<UILabel>().text = members;
        row.transform.Find("name").GetComponent<UILabel>().text = name;
        row.transform.Find("selected").gameObject.SetActive(selected);
    }

    /// <summary>
    /// Fills the row showing the power's position, if one does: on when the post holds the power;
    /// a power the player may not change is greyed and ignores taps.
    /// </summary>
    public void SetPowerItem(int index, string title, string desc, bool hasPower, bool enable)
    {
        GameObject row;
        if (!m_PowerRows.TryGetValue(index, out row))
        {
            return;
        }
        row.transform.Find("title").GetComponent<UILabel>().text = title;
        row.transform.Find("desc").GetComponent<UILabel>().text = desc;
        UIToggle toggle = row.transform.Find("toggle").GetComponent<UIToggle>();
        toggle.value = hasPower;
        UIGrayWidget.Get(toggle.gameObject).Gray = !enable;
        if (enable)
        {
            m_EnabledPowers.Add(index);
        }
        else
        {
            m_EnabledPowers.Remove(index);
        }
    }

    /// <summary>
    /// Selects the post at the position, as a tap on its row does.
    /// </summary>
    public void SelectPostItem(int index)
    {
        if (index < 0 || index >= m_PostCount)
        {
            return;
        }
        // The row that was selected and the one now selected are drawn again with their marks.
        foreach (KeyValuePair<int, GameObject> pair in m_PostRows)
        {
            pair.Value.transform.Find("selected").gameObject.SetActive(pair.Key == index);
        }
        if (Action_SelectPost != null)
        {
            Action_SelectPost(index);
        }
    }

    void OnPostItem(GameObject go, int realIndex, int rowIndex)
    {
        int prevIndex = Bind(m_PostRows, m_PostIndexes, go, realIndex);
        if (prevIndex == -1)
        {
            UIEventListener.Get(go).onClick = delegate(GameObject row)
            {
                SelectPostItem(m_PostIndexes[row]);
            };
            UIEventListener.Get(go.transform.Find("rename").gameObject).onClick = delegate(GameObject button)
            {
                if (Action_ChangeName != null)
                {
                    Action_ChangeName(m_PostIndexes[go]);
                }
            };
        }
        if (Action_ShowPostItem != null)
        {
            Action_ShowPostItem(realIndex, prevIndex);
        }
    }

    void OnPowerItem(GameObject go, int realIndex, int rowIndex)
    {
        int prevIndex = Bind(m_PowerRows, m_PowerIndexes, go, realIndex);
        if (prevIndex == -1)
        {
            UIEventListener.Get(go).onClick = OnClickPower;
            // The toggle only shows the power; its tap counts as a tap on the row.
            GameObject toggle = go.transform.Find("toggle").gameObject;
            toggle.GetComponent<UIToggle>().enabled = false;
            UIEventListener.Get(toggle).onClick = delegate(GameObject button)
            {
                OnClickPower(go);
            };
        }
        m_EnabledPowers.Remove(realIndex);
        if (Action_ShowPowerItem != null)
        {
            Action_ShowPowerItem(realIndex, prevIndex);
        }
    }

    void OnClickPower(GameObject row)
    {
        int index = m_PowerIndexes[row];
        if (!m_EnabledPowers.Contains(index))
        {
            return;
        }
        if (Action_SelectPower != null)
        {
            Action_SelectPower(index);
        }
    }

    /// <summary>
    /// Binds the row to the position and returns the position it showed before, or -1 for a new
    /// row.
    /// </summary>
    static int Bind(Dictionary<int, GameObject> rows, Dictionary<GameObject, int> indexes, GameObject go, int realIndex)
    {
        int prevIndex;
        GameObject prevRow;
        if (!indexes.TryGetValue(go, out prevIndex))
        {
            prevIndex = -1;
        }
        else if (rows.TryGetValue(prevIndex, out prevRow) && prevRow == go)
        {
            rows.Remove(prevIndex);
        }
        indexes[go] = realIndex;
        rows[realIndex] = go;
        return prevIndex;
    }
}
