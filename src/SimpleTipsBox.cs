/// <summary>
/// A tip with a title line and a text.
/// </summary>
public class SimpleTipsBox : TipsBox
{
    public UILabel m_TitleLabel;
    public UILabel m_DescLabel;

    /// <summary>
    /// An empty title hides the title line.
    /// </summary>
    public void SetItem(string title, string desc)
    {
        m_TitleLabel.text = title ?? string.Empty;
        m_TitleLabel.gameObject.SetActive(!string.IsNullOrEmpty(title));
        m_DescLabel.text = desc ?? string.Empty;
    }

    public override void Show(string text = "")
    {
        if (!string.IsNullOrEmpty(text))
        {
            m_DescLabel.text = text;
        }
        base.Show(text);
    }
}
