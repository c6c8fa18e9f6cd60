// Stand-in for the NGUI package: NGUITools, helpers for building and walking UI hierarchies.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// Instantiates the prefab under the parent with identity local position, rotation and scale,
    /// on the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>An empty child object under the parent, on its layer.</summary>
    static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// A new child object carrying a widget of type T (named after the type less its "UI"),
    /// 100 by 100, drawn above the widgets already under the parent.
    /// </summary>
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = CalculateNextDepth(go);
        GameObject child = AddChild(go);
        string name = typeof(T).Name;
        child.name = name.StartsWith("UI") ? name.Substring(2) : name;
        T widget = child.AddComponent<T>();
        widget.width = 100;
        widget.height = 100;
        widget.depth = depth;
        return widget;
    }

    /// <summary>One more than the highest depth of the widgets at and under the object.</summary>
    static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
            depth = Mathf.Max(depth, w.depth);
        return depth + 1;
    }

    /// <summary>
    /// Destroys the object (the whole object for a GameObject or Transform), detaching it from
    /// its parent right away so that layouts no longer see it.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go == null && obj is Transform tr) go = tr.gameObject;
        if (go != null)
        {
            go.SetActive(false);
            go.transform.parent = null;
            Object.Destroy(go);
        }
        else
        {
            Object.Destroy(obj);
        }
    }

    /// <summary>The first T on the object or above it, or null.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        return FindInParents<T>(go.transform);
    }

    /// <summary>The first T on the transform's object or above it, or null.</summary>
    public static T FindInParents<T>(Transform trans) where T : Component
    {
        while (trans != null)
        {
            T comp = Existing<T>(trans.gameObject);
            if (comp != null) return comp;
            trans = trans.parent;
        }
        return null;
    }

    /// <summary>
    /// The T the object carries, or null. Unlike GetComponent this never makes one on a blank
    /// placeholder object, so a lookup that may fail stays a lookup.
    /// </summary>
    internal static T Existing<T>(GameObject go) where T : Component
    {
        T[] found = go.GetComponents<T>();
        return found.Length > 0 ? found[0] : null;
    }

    /// <summary>Whether child is parent or lies under it.</summary>
    public static bool IsChild(Transform parent, Transform child)
    {
        if (parent == null || child == null) return false;
        while (child != null)
        {
            if (child == parent) return true;
            child = child.parent;
        }
        return false;
    }

    /// <summary>Tells the widgets and panels at and under the object that their parent changed.</summary>
    public static void MarkParentAsChanged(GameObject go)
    {
        foreach (UIRect r in go.GetComponentsInChildren<UIRect>())
            r.ParentHasChanged();
    }

    /// <summary>
    /// The camera that draws the layer: an event camera (UICamera) first, else any enabled camera
    /// on an active object; null when none does.
    /// </summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int layerMask = 1 << layer;
        foreach (UICamera uc in UICamera.list)
        {
            Camera cam = uc != null ? uc.cachedCamera : null;
            if (cam != null && (cam.cullingMask & layerMask) != 0) return cam;
        }
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            if (cam.enabled && (cam.cullingMask & layerMask) != 0) return cam;
        return null;
    }
}
