using UnityEngine;

/// <summary>
/// Helpers over an object's hierarchy.
/// </summary>
public static class AvatarTool
{
    /// <summary>
    /// The first object of that name below root, searched depth first (root itself excluded);
    /// null when there is none.
    /// </summary>
    public static Transform FindChildByName(Transform root, string name)
    {
        for (int i = 0; i < root.childCount; i++)
        {
            Transform child = root.GetChild(i);
            if (child.name == name)
            {
                return child;
            }
            Transform found = FindChildByName(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
