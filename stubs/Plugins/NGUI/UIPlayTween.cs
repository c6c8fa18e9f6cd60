// Stand-in for the NGUI package: UIPlayTween, which plays the tweens of a target object (of one
// tween group) forward or in reverse and runs onFinished when all of them have finished.
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    /// <summary>The player whose onFinished list is running.</summary>
    public static UIPlayTween current;

    /// <summary>The object whose tweens play; this object when unset.</summary>
    public GameObject tweenTarget;
    public int tweenGroup = 0;
    /// <summary>Also plays the tweens of the target's children.</summary>
    public bool includeChildren = false;
    /// <summary>Each play starts the tweens from their beginning.</summary>
    public bool resetOnPlay = false;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    int mActive;

    /// <summary>Plays the target's tweens of the group: forward, or in reverse when false.</summary>
    public void Play(bool forward)
    {
        mActive = 0;
        GameObject go = tweenTarget != null ? tweenTarget : gameObject;
        if (!go.activeInHierarchy) go.SetActive(true);
        UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>(true) : go.GetComponents<UITweener>();
        foreach (UITweener tw in tweens)
        {
            if (tw == null || tw.tweenGroup != tweenGroup) continue;
            ++mActive;
            if (resetOnPlay)
            {
                tw.Play(forward);
                tw.ResetToBeginning();
            }
            EventDelegate.Add(tw.onFinished, OnFinished, true);
            tw.Play(forward);
        }
    }

    void OnFinished()
    {
        if (--mActive == 0 && current == null)
        {
            current = this;
            try { EventDelegate.Execute(onFinished); }
            finally { current = null; }
        }
    }
}
