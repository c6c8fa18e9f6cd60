using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The role's titles: shows a title's prefab ("Title/&lt;item id&gt;") where a panel wants it, reusing
/// the copies given back, and opens the title panel.
/// </summary>
public class TitleProxy : Singleton<TitleProxy>
{
    const string TitlePathFormat = "Title/{0}";

    private readonly Dictionary<uint, GameObjectPool> m_Pools = new Dictionary<uint, GameObjectPool>();
    // The title each copy given out shows, to take it back into its pool.
    private readonly Dictionary<GameObject, uint> m_Spawned = new Dictionary<GameObject, uint>();

    /// <summary>
    /// A copy of the title's prefab under parent, on parent's layer; null when the title has no
    /// prefab or there is no parent.
    /// </summary>
    public GameObject SpawnTitlePrefab(uint titleId, GameObject parent)
    {
        if (parent == null)
        {
            return null;
        }
        GameObjectPool pool;
        if (!m_Pools.TryGetValue(titleId, out pool))
        {
            GameObject prefab = Singleton<ResourceManager>.instance.LoadForFile(string.Format(TitlePathFormat, titleId));
            if (prefab == null)
            {
                return null;
            }
            pool = new GameObjectPool(prefab);
            m_Pools[titleId] = pool;
        }
        GameObject go = pool.New();
        Transform t = go.transform;
        t.parent = parent.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        SetLayer(t, parent.layer);
        m_Spawned[go] = titleId;
        return go;
    }

    /// <summary>
    /// Takes back a copy SpawnTitlePrefab gave out; it is hidden until given out again.
    /// </summary>
    public void DeSpawnTitlePrefab(GameObject go)
    {
        if (go == null)
        {
            return;
        }
        uint titleId;
        GameObjectPool pool;
        if (m_Spawned.TryGetValue(go, out titleId) && m_Pools.TryGetValue(titleId, out pool))
        {
            m_Spawned.Remove(go);
            pool.Store(go);
        }
        else
        {
            Object.Destroy(go);
        }
    }

    public void ShowTitlePanel()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.TitlePanel);
    }

    static void SetLayer(Transform t, int layer)
    {
        t.gameObject.layer = layer;
        for (int i = 0; i < t.childCount; ++i)
        {
            SetLayer(t.GetChild(i), layer);
        }
    }
}
