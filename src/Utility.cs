using UnityEngine;

/// <summary>
/// Showing and hiding objects; also called as extensions on GameObject.
/// </summary>
public static class Utility
{
    /// <summary>
    /// Activates the object, or deactivates it when show is false.
    /// </summary>
    public static void Show(this GameObject go, bool show = true)
    {
        if (go != null && go.activeSelf != show)
        {
            go.SetActive(show);
        }
    }

    public static void Hide(this GameObject go)
    {
        Show(go, false);
    }

    /// <summary>
    /// True when the object is active in the scene (itself and all its parents).
    /// </summary>
    public static bool IsVisible(this GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }
}
