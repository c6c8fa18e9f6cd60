using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows the seconds left of a count-down, then closes and reports the end.
/// </summary>
public class CountDownPanel : BaseDialogPanel
{
    public UILabel m_NumberLabel;

    /// <summary>
    /// Starts over: onTick gets the seconds left at each whole second, onFinish runs after the
    /// panel has closed at zero.
    /// </summary>
    public void StartCountDown(int seconds, Action onFinish, Action<int> onTick)
    {
        StopAllCoroutines();
        StartCoroutine(CountDown(seconds, onFinish, onTick));
    }

    IEnumerator CountDown(int seconds, Action onFinish, Action<int> onTick)
    {
        for (int left = seconds; left > 0; left--)
        {
            m_NumberLabel.text = left.ToString();
            if (onTick != null)
            {
                onTick(left);
            }
            yield return new WaitForSeconds(1f);
        }
        Close();
        if (onFinish != null)
        {
            onFinish();
        }
    }
}
