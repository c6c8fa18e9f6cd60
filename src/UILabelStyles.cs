using System;
using UnityEngine;

/// <summary>
/// Looks a label switches between, e.g. a button caption when the prize can be claimed and when it
/// cannot: CopyStyleToLabel puts one of the styles on a label. The two default styles stand for
/// that usual pair.
/// </summary>
public class UILabelStyles : MonoBehaviour
{
    [Serializable]
    public class Style
    {
        public Color color = Color.white;
        public Color gradientTop = Color.white;
        public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
        public UILabel.Effect effectStyle = UILabel.Effect.None;
        public Color effectColor = Color.black;
    }

    public Style[] styles = { new Style(), new Style() };

    public static void CopyStyleToLabel(UILabel label, Style style)
    {
        if (label == null || style == null)
        {
            return;
        }

        label.color = style.color;
        label.gradientTop = style.gradientTop;
        label.gradientBottom = style.gradientBottom;
        label.effectStyle = style.effectStyle;
        label.effectColor = style.effectColor;
    }
}
