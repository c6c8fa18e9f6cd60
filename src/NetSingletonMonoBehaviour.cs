using UnityEngine;

/// <summary>
/// A manager with one instance (as SingletonMonoBehaviour) that takes the server's notifications:
/// each reaches its method named after the notification's type, public or private, while it lives.
/// </summary>
public class NetSingletonMonoBehaviour<T> : SingletonMonoBehaviour<T> where T : NetSingletonMonoBehaviour<T>
{
    protected override void Awake()
    {
        base.Awake();
        NetWorkComp net = GetComponent<NetWorkComp>();
        if (net == null)
        {
            net = gameObject.AddComponent<NetWorkComp>();
        }
        net.Register(this);
    }
}
