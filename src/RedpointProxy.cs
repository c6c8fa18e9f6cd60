using System;
using System.Collections.Generic;

/// <summary>
/// The red-point (badge) counts, by key. A key set up with UpdateAddUpRedPoint counts the sum of
/// its child keys and follows their changes, through any number of levels; an activity's key can
/// also belong to an activity page, whose count is the sum of its keys.
/// </summary>
public class RedpointProxy : Singleton<RedpointProxy>
{
    /// <summary>
    /// (key, count) each time a key's count changes, summed keys included.
    /// </summary>
    public List<Action<int, int>> PointChangeAction = new List<Action<int, int>>();

    /// <summary>
    /// (page, count) each time the sum of an activity page's keys changes.
    /// </summary>
    public List<Action<int, int>> PageChangeAction = new List<Action<int, int>>();

    private readonly Dictionary<int, int> m_Counts = new Dictionary<int, int>();
    private readonly Dictionary<int, List<int>> m_Children = new Dictionary<int, List<int>>();
    private readonly Dictionary<int, int> m_Pages = new Dictionary<int, int>();

    /// <summary>
    /// Sets a key's count (0 clears its red point). page, when not -1, is the activity page
    /// (TypePage) the key belongs to from now on.
    /// </summary>
    public void SetPointInfo(int key, int count, int page = -1)
    {
        int oldPage;
        bool hadPage = m_Pages.TryGetValue(key, out oldPage);
        if (page >= 0 && (!hadPage || oldPage != page))
        {
            int before = hadPage ? GetPageInfo(oldPage) : 0;
            int beforeNew = GetPageInfo(page);
            m_Pages[key] = page;
            if (hadPage)
            {
                PageChanged(oldPage, before);
            }
            PageChanged(page, beforeNew);
        }
        Change(key, count, 0);
    }

    /// <summary>
    /// The key now counts the sum of the child keys.
    /// </summary>
    public void UpdateAddUpRedPoint(PointTypeKey key, List<int> children)
    {
        m_Children[(int)key] = new List<int>(children);
        Change((int)key, Sum((int)key), 0);
    }

    public void UpdateAddUpRedPoint(PointTypeKey key, params int[] children)
    {
        UpdateAddUpRedPoint(key, new List<int>(children));
    }

    /// <summary>
    /// The key's count; above 0 shows its red point.
    /// </summary>
    public int GetPointInfo(int key)
    {
        int count;
        m_Counts.TryGetValue(key, out count);
        return count;
    }

    /// <summary>
    /// The sum of the counts of the keys of an activity page.
    /// </summary>
    public int GetPageInfo(int page)
    {
        int sum = 0;
        foreach (KeyValuePair<int, int> pair in m_Pages)
        {
            if (pair.Value == page)
            {
                sum += GetPointInfo(pair.Key);
            }
        }
        return sum;
    }

    int Sum(int key)
    {
        int sum = 0;
        foreach (int child in m_Children[key])
        {
            sum += GetPointInfo(child);
        }
        return sum;
    }

    // depth stops a key that sums itself, directly or not, from going round for ever.
    void Change(int key, int count, int depth)
    {
        if (GetPointInfo(key) == count)
        {
            return;
        }
        int page;
        bool inPage = m_Pages.TryGetValue(key, out page);
        int pageBefore = inPage ? GetPageInfo(page) : 0;
        m_Counts[key] = count;
        WeakAction.Execute(PointChangeAction, key, count);
        if (inPage)
        {
            PageChanged(page, pageBefore);
        }
        if (depth >= 16)
        {
            return;
        }
        foreach (KeyValuePair<int, List<int>> pair in new List<KeyValuePair<int, List<int>>>(m_Children))
        {
            if (pair.Value.Contains(key))
            {
                Change(pair.Key, Sum(pair.Key), depth + 1);
            }
        }
    }

    void PageChanged(int page, int before)
    {
        int now = GetPageInfo(page);
        if (now != before)
        {
            WeakAction.Execute(PageChangeAction, page, now);
        }
    }
}
