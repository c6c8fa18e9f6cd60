using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits beside a UIScrollView and tells when a drag ends with the content's top in view, the
/// "pull down for more" of a chat: OnDragTop runs then (e.g. to load older messages).
/// </summary>
public class UIScrollViewControl : MonoBehaviour
{
    public List<EventDelegate> OnDragTop = new List<EventDelegate>();

    UIScrollView mScrollView;

    void Start()
    {
        mScrollView = GetComponent<UIScrollView>();
        if (mScrollView != null)
        {
            mScrollView.onDragFinished += OnDragFinished;
        }
    }

    void OnDestroy()
    {
        if (mScrollView != null)
        {
            mScrollView.onDragFinished -= OnDragFinished;
        }
    }

    void OnDragFinished()
    {
        if (IsTopInView())
        {
            EventDelegate.Execute(OnDragTop);
        }
    }

    /// <summary>
    /// True when the top of the content is at or below the top of the view (or there is no
    /// content).
    /// </summary>
    bool IsTopInView()
    {
        mScrollView.InvalidateBounds();
        Bounds bounds = mScrollView.bounds;
        if (bounds.size.y <= 0f)
        {
            return true;
        }
        Vector4 clip = mScrollView.panel.finalClipRegion;
        float viewTop = clip.y + clip.w * 0.5f;
        return bounds.max.y <= viewTop + 1f;
    }
}
