/*
 * Combines this object's children for static batching on Start; the same step is also available
 * from the editor context menu.
 */
using UnityEngine;

public class StaticBatchHelper : MonoBehaviour
{
    void Start()
    {
        Combine();
    }

    [ContextMenu("Combine")]
    private void Combine()
    {
        StaticBatchingUtility.Combine(gameObject);
    }
}
