using UnityEngine;

/// <summary>
/// Finding objects by name under a root, adding children, colours and distances. The finders are
/// also called as extensions on GameObject.
/// </summary>
public static class GameUtils
{
    /// <summary>
    /// The first object named name at or under the root, inactive ones included, searched depth
    /// first in child order; null when there is none.
    /// </summary>
    public static GameObject FindGameObjectInChildrenByName(this GameObject root, string name)
    {
        if (root == null)
        {
            return null;
        }
        Transform found = FindByName(root.transform, name);
        if (found == null)
        {
            // A name that is a path ("a/b"), or a part missing from a placeholder prefab.
            found = root.transform.Find(name);
        }
        return found == null ? null : found.gameObject;
    }

    /// <summary>
    /// The component T of the object named name at or under the root; null when either is missing.
    /// </summary>
    public static T GetComponentInChildrenByName<T>(this GameObject root, string name) where T : Component
    {
        GameObject go = FindGameObjectInChildrenByName(root, name);
        return go == null ? null : go.GetComponent<T>();
    }

    public static T GetComponentInChildrenByName<T>(Component root, string name) where T : Component
    {
        return root == null ? null : GetComponentInChildrenByName<T>(root.gameObject, name);
    }

    public static T GetComponentInChildrenByName<T>(string name, Component root) where T : Component
    {
        return GetComponentInChildrenByName<T>(root, name);
    }

    /// <summary>
    /// A copy of the prefab (named as Unity names copies, "(Clone)" added) under the parent, on the
    /// parent's layer, keeping the prefab's local position, rotation and scale.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null && parent != null)
        {
            go.transform.SetParent(parent.transform, false);
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// The colour of a 0xRRGGBBAA value.
    /// </summary>
    public static Color IntToColor(uint value)
    {
        float r = ((value >> 24) & 0xFF) / 255f;
        float g = ((value >> 16) & 0xFF) / 255f;
        float b = ((value >> 8) & 0xFF) / 255f;
        float a = (value & 0xFF) / 255f;
        return new Color(r, g, b, a);
    }

    /// <summary>
    /// A distance in metres as text: "350m" below a kilometre, else kilometres with one decimal
    /// ("1.5km").
    /// </summary>
    public static string GetDistanceStr(ulong meters)
    {
        if (meters < 1000)
        {
            return meters + "m";
        }
        return (meters / 1000.0).ToString("0.#", System.Globalization.CultureInfo.InvariantCulture) + "km";
    }

    static Transform FindByName(Transform t, string name)
    {
        if (t.name == name)
        {
            return t;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform found = FindByName(t.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
