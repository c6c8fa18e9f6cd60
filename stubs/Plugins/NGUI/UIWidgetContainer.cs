// Stand-in for the NGUI package: UIWidgetContainer, the base of the containers that place their
// children (UIGrid, UITable): which children take a place, in what order, and when to place them.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
    public enum Sorting
    {
        None,
        Alphabetic,
    }

    public delegate void OnReposition();

    public Sorting sorting = Sorting.None;
    /// <summary>Inactive children take no place.</summary>
    public bool hideInactive = true;
    public OnReposition onReposition;

    protected bool mReposition;

    /// <summary>Setting it true places the children again in the next frame.</summary>
    public bool repositionNow
    {
        set
        {
            if (value)
            {
                mReposition = true;
                enabled = true;
            }
        }
    }

    protected virtual void Start()
    {
        Reposition();
        enabled = false;
    }

    /// <summary>The children that take a place, in order.</summary>
    protected List<Transform> GetChildList()
    {
        Transform t = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < t.childCount; ++i)
        {
            Transform child = t.GetChild(i);
            if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
        }
        if (sorting == Sorting.Alphabetic)
            list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }

    public abstract void Reposition();
}
