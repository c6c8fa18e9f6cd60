// Stand-in for the NGUI package: SpringPanel, which eases a panel's transform toward a target
// position over frames (moving its clip the opposite way) and calls onFinished when there.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    UIPanel mPanel;

    void Update()
    {
        if (mPanel == null) mPanel = NGUITools.Existing<UIPanel>(gameObject);
        Transform t = transform;
        Vector3 before = t.localPosition;
        float k = 1f - Mathf.Exp(-strength * Time.deltaTime);
        Vector3 after = Vector3.Lerp(before, target, k);
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done)
        {
            after = target;
            enabled = false;
        }
        t.localPosition = after;
        Vector3 moved = after - before;
        if (mPanel != null && (moved.x != 0f || moved.y != 0f))
        {
            Vector2 co = mPanel.clipOffset;
            co.x -= moved.x;
            co.y -= moved.y;
            mPanel.clipOffset = co;
        }
        if (done && onFinished != null) onFinished();
    }

    /// <summary>Starts (or retargets) the spring on the object.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}
