using UnityEngine;

/// <summary>
/// The base of every panel: what kind of panel it is, and the UI camera that draws it.
/// </summary>
public class BasePanel : ObserverMonoBehaviour
{
    public PanelType panelType = PanelType.Dialog;
    protected Camera m_kCamera;

    protected virtual void Awake()
    {
        m_kCamera = NGUITools.FindCameraForLayer(gameObject.layer);
    }

    /// <summary>
    /// Takes the panel off the screen.
    /// </summary>
    public virtual void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The screen position of a widget's centre and its size on screen; false when no camera
    /// draws it.
    /// </summary>
    public static bool GetWidgetScreenPos(Transform widget, ref Vector3 pos, ref Vector2 size)
    {
        Camera camera = NGUITools.FindCameraForLayer(widget.gameObject.layer);
        if (camera == null)
        {
            return false;
        }
        Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(widget);
        pos = camera.WorldToScreenPoint(bounds.center);
        Vector3 min = camera.WorldToScreenPoint(bounds.min);
        Vector3 max = camera.WorldToScreenPoint(bounds.max);
        size = new Vector2(Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
        return true;
    }
}
