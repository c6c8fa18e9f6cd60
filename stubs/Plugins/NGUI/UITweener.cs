// Stand-in for the NGUI package: UITweener, the base of the tweens. On the frame loop a tween
// moves its factor from 0 to 1 (or back) over its duration, after its delay, and applies it
// through OnUpdate; a Once tween then disables itself and runs onFinished with
// UITweener.current set.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut,
        BounceIn,
        BounceOut,
    }

    public enum Style
    {
        Once,
        Loop,
        PingPong,
    }

    /// <summary>The tween whose onFinished list is running.</summary>
    public static UITweener current;

    public Method method = Method.Linear;
    public Style style = Style.Once;
    /// <summary>Runs on real (unscaled) time rather than game time.</summary>
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;
    /// <summary>Tweens of one group play together through UIPlayTween.</summary>
    public int tweenGroup = 0;

    public List<EventDelegate> onFinished = new List<EventDelegate>();

    bool mStarted;
    float mStartTime;
    float mLastTime;
    float mDirection = 1f;
    float mFactor;

    const float Epsilon = 1e-4f;

    float now { get { return ignoreTimeScale ? Time.unscaledTime : Time.time; } }

    /// <summary>Change of the factor per second: positive forward, negative in reverse.</summary>
    float amountPerDelta
    {
        get { return duration > 0f ? mDirection / duration : mDirection * 1000f; }
    }

    void StartClock()
    {
        float t = now;
        mStarted = true;
        mStartTime = t + delay;
        mLastTime = t;
    }

    protected virtual void OnEnable()
    {
        // Time spent disabled does not count.
        if (mStarted) mLastTime = Mathf.Max(now, mStartTime);
    }

    protected virtual void Update()
    {
        float t = now;
        if (!mStarted) StartClock();
        if (t < mStartTime) return;
        float delta = t - Mathf.Max(mLastTime, mStartTime);
        mLastTime = t;

        mFactor += duration > 0f ? amountPerDelta * delta : mDirection * 1000f;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
            else if (mFactor < 0f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mDirection = -mDirection;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mDirection = -mDirection;
            }
        }

        bool done = style == Style.Once
            && (duration <= 0f || (mDirection > 0f ? mFactor >= 1f - Epsilon : mFactor <= Epsilon));
        if (done)
        {
            mFactor = mDirection > 0f ? 1f : 0f;
            Sample(mFactor, true);
            enabled = false;
            if (current != this)
            {
                UITweener before = current;
                current = this;
                try { EventDelegate.Execute(onFinished); }
                finally { current = before; }
            }
        }
        else
        {
            Sample(mFactor, false);
        }
    }

    /// <summary>Applies the factor through the easing method.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn:
                val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
                break;
            case Method.EaseOut:
                val = Mathf.Sin(0.5f * Mathf.PI * val);
                break;
            case Method.EaseInOut:
                val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
                break;
            case Method.BounceIn:
                val = Bounce(val);
                break;
            case Method.BounceOut:
                val = 1f - Bounce(1f - val);
                break;
        }
        OnUpdate(val, isFinished);
    }

    static float Bounce(float val)
    {
        if (val < 0.363636f) return 7.5685f * val * val;
        if (val < 0.727272f) { val -= 0.545454f; return 7.5625f * val * val + 0.75f; }
        if (val < 0.90909f) { val -= 0.818181f; return 7.5625f * val * val + 0.9375f; }
        val -= 0.9545454f;
        return 7.5625f * val * val + 0.984375f;
    }

    public void PlayForward() { Play(true); }

    /// <summary>Plays from the current factor toward the end (forward) or the start.</summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        if (!enabled)
        {
            enabled = true;
            mStarted = false;
        }
        Update();
    }

    /// <summary>Goes back to where the current direction starts, and applies it.</summary>
    public void ResetToBeginning()
    {
        mStarted = false;
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>Applies the tween's value for the eased factor.</summary>
    protected abstract void OnUpdate(float factor, bool isFinished);

    public virtual void SetStartToCurrentValue() { }
    public virtual void SetEndToCurrentValue() { }

    /// <summary>
    /// The tween of type T on the object (added when missing), set to play once forward from
    /// the start over the duration, starting now.
    /// </summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp != null && comp.tweenGroup != 0)
        {
            comp = null;
            foreach (T c in go.GetComponents<T>())
                if (c != null && c.tweenGroup == 0) { comp = c; break; }
        }
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mDirection = 1f;
        comp.style = Style.Once;
        comp.enabled = true;
        comp.StartClock();
        return comp;
    }
}
