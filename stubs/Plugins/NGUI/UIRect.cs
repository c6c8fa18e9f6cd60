// Stand-in for the NGUI package: UIRect, the common base of widgets and panels (alpha, the
// start/update cycle its subclasses hook into, anchors reduced to the OnAnchor call).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    protected bool mStarted;

    public Transform cachedTransform { get { return transform; } }

    /// <summary>The rectangle's own alpha.</summary>
    public abstract float alpha { get; set; }

    public virtual void MarkAsChanged() { }

    /// <summary>The stand-in keeps no anchors: this re-runs the anchoring hook.</summary>
    public void ResetAndUpdateAnchors() { OnAnchor(); }

    /// <summary>Called when the object moved to another parent.</summary>
    public virtual void ParentHasChanged() { }

    protected virtual void Awake() { }
    protected virtual void OnEnable() { OnInit(); }
    protected virtual void OnInit() { }

    protected void Start()
    {
        mStarted = true;
        OnInit();
        OnStart();
    }

    public void Update()
    {
        if (!mStarted) return;
        OnUpdate();
    }

    protected virtual void OnAnchor() { }
    protected virtual void OnStart() { }
    protected virtual void OnUpdate() { }
}
