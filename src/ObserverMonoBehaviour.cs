using UnityEngine;

/// <summary>
/// A MonoBehaviour whose observer's handlers leave their event lists when it is destroyed.
/// </summary>
public class ObserverMonoBehaviour : MonoBehaviour
{
    protected ActionObserver observer = new ActionObserver();

    protected virtual void OnDestroy()
    {
        observer.RemoveAll();
    }
}
