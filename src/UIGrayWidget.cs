using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Greys the widgets of its object (with includeChildren also those below it) and, with
/// colliderDisable, switches their colliders off so that the object takes no clicks while grey.
/// Turning grey off puts back the colours (those not changed meanwhile) and the colliders.
/// </summary>
public class UIGrayWidget : MonoBehaviour
{
    /// <summary>
    /// The state to show. The Gray property applies it at once; a value set here directly is
    /// applied when the component starts.
    /// </summary>
    public bool mGray;
    public bool includeChildren;
    public bool colliderDisable = true;

    class GreyedColor
    {
        public Color original;
        public Color grey;
    }

    readonly Dictionary<UIWidget, GreyedColor> mColors = new Dictionary<UIWidget, GreyedColor>();
    readonly List<Collider> mColliders = new List<Collider>();
    bool mApplied;

    /// <summary>
    /// The object's UIGrayWidget, added when it has none.
    /// </summary>
    public static UIGrayWidget Get(GameObject go)
    {
        UIGrayWidget widget = go.GetComponent<UIGrayWidget>();
        if (widget == null)
        {
            widget = go.AddComponent<UIGrayWidget>();
        }
        return widget;
    }

    public bool Gray
    {
        get { return mGray; }
        set
        {
            mGray = value;
            Apply();
        }
    }

    void Start()
    {
        Apply();
    }

    void Apply()
    {
        if (mGray == mApplied)
        {
            return;
        }
        mApplied = mGray;

        if (mGray)
        {
            UIWidget[] widgets = includeChildren ? GetComponentsInChildren<UIWidget>(true) : GetComponents<UIWidget>();
            foreach (UIWidget w in widgets)
            {
                Color c = w.color;
                // Luminance, so that bright colours stay lighter greys than dark ones.
                float l = c.r * 0.299f + c.g * 0.587f + c.b * 0.114f;
                GreyedColor greyed = new GreyedColor();
                greyed.original = c;
                greyed.grey = new Color(l, l, l, c.a);
                mColors[w] = greyed;
                w.color = greyed.grey;
            }

            if (colliderDisable)
            {
                Collider[] colliders = includeChildren ? GetComponentsInChildren<Collider>(true) : GetComponents<Collider>();
                foreach (Collider c in colliders)
                {
                    if (c.enabled)
                    {
                        c.enabled = false;
                        mColliders.Add(c);
                    }
                }
            }
        }
        else
        {
            foreach (KeyValuePair<UIWidget, GreyedColor> pair in mColors)
            {
                if (pair.Key != null && pair.Key.color == pair.Value.grey)
                {
                    pair.Key.color = pair.Value.original;
                }
            }
            mColors.Clear();

            foreach (Collider c in mColliders)
            {
                if (c != null)
                {
                    c.enabled = true;
                }
            }
            mColliders.Clear();
        }
    }
}
