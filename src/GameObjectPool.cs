using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Copies of one template object, reused: New gives a stored copy or a new one, Store keeps a
/// copy for the next New.
/// </summary>
public class GameObjectPool
{
    public enum StoreType
    {
        // A stored copy is switched off, and on again when it is given out.
        Enable,
    }

    public StoreType storeType = StoreType.Enable;

    readonly GameObject m_Template;
    readonly Stack<GameObject> m_Stored = new Stack<GameObject>();

    public GameObjectPool(GameObject template)
    {
        m_Template = template;
    }

    public GameObject New()
    {
        while (m_Stored.Count > 0)
        {
            GameObject go = m_Stored.Pop();
            if (go != null)
            {
                go.SetActive(true);
                return go;
            }
        }
        GameObject copy = Object.Instantiate(m_Template);
        copy.SetActive(true);
        return copy;
    }

    public void Store(GameObject go)
    {
        if (go == null || m_Stored.Contains(go))
        {
            return;
        }
        go.SetActive(false);
        m_Stored.Push(go);
    }
}
