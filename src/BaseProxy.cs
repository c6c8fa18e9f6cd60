using UnityEngine;

/// <summary>
/// A feature's logic beside its view: the component of type T (the panel) on the same GameObject.
/// Its observer's handlers leave their lists when it is destroyed, and RegistNet hands the
/// notifications named after its private methods to it.
/// </summary>
public class BaseProxy<T> : ObserverMonoBehaviour where T : class
{
    T m_View;

    /// <summary>
    /// The view on this GameObject, looked for again while there is none.
    /// </summary>
    protected T view
    {
        get
        {
            if (m_View == null)
            {
                m_View = GetComponent<T>();
            }
            return m_View;
        }
    }

    /// <summary>
    /// The local player's role id.
    /// </summary>
    protected long MyRoleId
    {
        get { return RoleManager.instance.RoleId; }
    }

    protected bool IsMySelf(long roleId)
    {
        return roleId == MyRoleId;
    }

    protected virtual void Awake()
    {
        m_View = GetComponent<T>();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    /// <summary>
    /// From now until this object is destroyed, each notification reaches the method of this
    /// proxy named after its type.
    /// </summary>
    protected void RegistNet()
    {
        NetWorkComp net = GetComponent<NetWorkComp>();
        if (net == null)
        {
            net = gameObject.AddComponent<NetWorkComp>();
        }
        net.Register(this);
    }
}
