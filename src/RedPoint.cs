using UnityEngine;

/// <summary>
/// The red dot of an object (a button, a tab, a list row): point is shown while RedpointProxy's
/// count of pointKey is above zero, and follows its changes; EnumChange moves a dot to another
/// key. With autoPosition the dot is kept at the top-right corner of the object's widget.
/// </summary>
public class RedPoint : MonoBehaviour
{
    /// <summary>
    /// The red-point key the dot follows.
    /// </summary>
    public int pointKey;

    /// <summary>
    /// The dot that is shown and hidden.
    /// </summary>
    public GameObject point;

    public bool autoPosition = true;

    public void EnumChange(int key)
    {
        pointKey = key;
        Refresh();
    }

    void Awake()
    {
        WeakAction.Add(Singleton<RedpointProxy>.instance.PointChangeAction, OnPointChange);
        Refresh();
    }

    void OnPointChange(int key, int count)
    {
        if (key == pointKey)
        {
            Refresh();
        }
    }

    void Refresh()
    {
        if (point == null)
        {
            return;
        }

        bool show = Singleton<RedpointProxy>.instance.GetPointInfo(pointKey) > 0;
        if (point.activeSelf != show)
        {
            point.SetActive(show);
        }
        if (show && autoPosition)
        {
            UIWidget[] widgets = GetComponents<UIWidget>();
            if (widgets.Length > 0)
            {
                // localCorners[2] is the widget's top-right corner.
                Vector3 corner = transform.TransformPoint(widgets[0].localCorners[2]);
                point.transform.position = corner;
            }
        }
    }
}
