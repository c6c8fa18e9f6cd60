using System;
using UnityEngine;

/// <summary>
/// The view of one pooled row of a wrapped list (WrapContentImpl). The list calls InitX once when
/// it makes the row and sets index each time it binds the row to a data position; the owner then
/// fills the row through SetItem and marks it with SelectX.
/// </summary>
public class WrapItem : MonoBehaviour
{
    /// <summary>
    /// The data position the row shows now; -1 until the list first binds it.
    /// </summary>
    [NonSerialized]
    public int index = -1;

    /// <summary>
    /// The row's object, the one the list moves and recycles.
    /// </summary>
    public GameObject root
    {
        get { return gameObject; }
    }

    /// <summary>
    /// Finds the row's widgets and hooks its handlers; called once, when the row is made.
    /// </summary>
    public virtual void InitX()
    {
    }

    /// <summary>
    /// Shows the data of the position the row is bound to; null for an empty slot.
    /// </summary>
    public virtual void SetItem(WrapVo vo)
    {
    }

    public virtual void SelectX(bool selected)
    {
    }
}
