using UnityEngine;

/// <summary>
/// Destroys its GameObject DelayTime seconds (game time) after it starts.
/// </summary>
public class DelayDestroy : MonoBehaviour
{
    public float DelayTime = 1f;

    void Start()
    {
        Destroy(gameObject, DelayTime);
    }
}
