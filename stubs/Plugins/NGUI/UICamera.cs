// Stand-in for the NGUI package: UICamera, NGUI's event system. Input reaches objects here as
// messages sent to them directly; the components here that receive a press or a click select
// their object, as the event system does on a press. UICamera keeps that shared event state (the
// selected object, the last event position) and raycasts only against colliders placed in the
// scene.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>Every enabled UICamera.</summary>
    internal static List<UICamera> list = new List<UICamera>();

    static GameObject mSelected;

    /// <summary>
    /// The object that has the focus: the last one pressed or clicked, or set. A change sends
    /// OnSelect(false) to the object losing it and OnSelect(true) to the one getting it.
    /// </summary>
    public static GameObject selectedObject
    {
        get { return mSelected; }
        set
        {
            if (mSelected == value) return;
            GameObject before = mSelected;
            mSelected = value;
            if (before != null) before.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
            if (value != null && mSelected == value) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>The object under the pointer, as found by the last Raycast.</summary>
    public static GameObject hoveredObject { get; private set; }

    /// <summary>Screen position of the last input event.</summary>
    public static Vector2 lastEventPosition = Vector2.zero;

    /// <summary>True when the pointer is over a UI object.</summary>
    public static bool isOverUI { get { return hoveredObject != null; } }

    internal Camera cachedCamera { get { return NGUITools.Existing<Camera>(gameObject); } }

    void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    void OnDisable() { list.Remove(this); }

    /// <summary>
    /// Whether a collider of an event camera lies under the screen position; the one hit becomes
    /// hoveredObject.
    /// </summary>
    public static bool Raycast(Vector3 inPos)
    {
        foreach (UICamera cam in list.ToArray())
        {
            if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy) continue;
            Camera c = cam.cachedCamera;
            if (c == null) continue;
            Ray ray = c.ScreenPointToRay(inPos);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, c.farClipPlane - c.nearClipPlane))
            {
                hoveredObject = hit.collider.gameObject;
                return true;
            }
        }
        hoveredObject = null;
        return false;
    }
}
