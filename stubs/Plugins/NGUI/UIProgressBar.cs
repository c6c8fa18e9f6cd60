// Stand-in for the NGUI package: UIProgressBar, which keeps a value from 0 to 1 (in steps when
// numberOfSteps is set) and runs onChange with UIProgressBar.current set when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    /// <summary>The bar whose onChange list is running.</summary>
    public static UIProgressBar current;

    /// <summary>Number of distinct values (0 or 1: continuous).</summary>
    public int numberOfSteps = 0;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField] protected float mValue = 1f;

    public float value
    {
        get
        {
            if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return mValue;
        }
        set
        {
            float before = this.value;
            mValue = Mathf.Clamp01(value);
            if (before != this.value && EventDelegate.IsValid(onChange))
            {
                UIProgressBar prev = current;
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = prev; }
            }
        }
    }
}
