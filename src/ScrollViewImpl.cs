using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolling column of text: AddLabel puts a label below the ones already there, the given
/// space below the last; Reset removes them all and scrolls back to the top.
/// </summary>
public class ScrollViewImpl : MonoBehaviour
{
    public UIScrollView scrollView;

    /// <summary>
    /// Width the labels wrap at.
    /// </summary>
    public int labelWidth = 600;

    readonly List<UILabel> m_Labels = new List<UILabel>();
    float m_Bottom;

    public void Reset()
    {
        foreach (UILabel label in m_Labels)
        {
            if (label != null)
            {
                NGUITools.Destroy(label.gameObject);
            }
        }
        m_Labels.Clear();
        m_Bottom = 0f;
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }
    }

    public void AddLabel(string text, int iSpaceY, Color color, int iFontSize, UIWidget.Pivot pivot)
    {
        UILabel label = NGUITools.AddWidget<UILabel>(gameObject);
        label.pivot = pivot;
        label.fontSize = iFontSize;
        label.color = color;
        label.width = labelWidth;
        label.overflowMethod = UILabel.Overflow.ResizeHeight;
        label.text = text;
        label.ProcessText();

        m_Bottom -= m_Labels.Count > 0 ? iSpaceY : 0;
        label.transform.localPosition = new Vector3(0f, m_Bottom, 0f);
        m_Bottom -= label.height;
        m_Labels.Add(label);

        if (scrollView != null)
        {
            scrollView.InvalidateBounds();
        }
    }
}
