using UnityEngine;

/// <summary>
/// A window UIManager opens by its path: it plays its opening tweens each time it shows, and
/// Close takes it away.
/// </summary>
public class BaseDialogPanel : BasePanel
{
    protected bool m_Inited;

    /// <summary>
    /// The path UIManager opened it by; empty for a page placed inside another panel.
    /// </summary>
    public string panelPath = string.Empty;

    protected override void Awake()
    {
        base.Awake();
    }

    protected virtual void OnEnable()
    {
        ForwardAnimation();
    }

    public virtual void OnDisable()
    {
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public override void Close()
    {
        if (panelType == PanelType.Normal || string.IsNullOrEmpty(panelPath))
        {
            base.Close();
        }
        else
        {
            SingletonBehaviour<UIManager>.instance.DestroyPanel(panelPath);
        }
    }

    protected virtual void ForwardAnimation()
    {
        foreach (UITweener tweener in GetComponents<UITweener>())
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }

    /// <summary>
    /// From now on each notification reaches the panel's method named after its message type.
    /// </summary>
    protected void RegisterNet()
    {
        NetWorkComp net = GetComponent<NetWorkComp>();
        if (net == null)
        {
            net = gameObject.AddComponent<NetWorkComp>();
        }
        net.Register(this);
    }
}
