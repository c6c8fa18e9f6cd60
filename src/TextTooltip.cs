/// <summary>
/// A tip that is one text.
/// </summary>
public class TextTooltip : TipsBox
{
    public UILabel m_TextLabel;

    public override void Show(string text = "")
    {
        m_TextLabel.text = text ?? string.Empty;
        base.Show(text);
    }
}
