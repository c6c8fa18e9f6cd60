using UnityEngine;

/// <summary>
/// Transform helpers.
/// </summary>
public static class CSTransform
{
    /// <summary>
    /// Puts the transform at its parent's origin: no offset, no rotation, scale one.
    /// </summary>
    public static void Reset(Transform t)
    {
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
    }

    /// <summary>
    /// Puts the object, and with recursive all objects under it, on the layer.
    /// </summary>
    public static void SetLayer(GameObject go, int layer, bool recursive)
    {
        go.layer = layer;
        if (recursive)
        {
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                SetLayer(t.GetChild(i).gameObject, layer, true);
            }
        }
    }

    /// <summary>
    /// Moves the transform to the local height y, keeping its local x and z.
    /// </summary>
    public static void SetLocalY(this Transform t, float y)
    {
        Vector3 pos = t.localPosition;
        pos.y = y;
        t.localPosition = pos;
    }
}
