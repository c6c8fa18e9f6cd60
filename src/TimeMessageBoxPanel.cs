/// <summary>
/// The timed box: a MessageBoxPanel whose bar runs down with the time left.
/// </summary>
public class TimeMessageBoxPanel : MessageBoxPanel
{
    public UIProgressBar m_TimeBar;

    protected override void ShowTime(float left, float total)
    {
        base.ShowTime(left, total);
        m_TimeBar.value = total > 0f ? left / total : 0f;
    }
}
