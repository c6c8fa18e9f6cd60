/// <summary>
/// The player's own profile; its couple tab opens the love tokens from here.
/// </summary>
public class MyRoleInfoPanel : BaseDialogPanel
{
    public void showLoveTokenInfoPanel()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.LoveTokenPanel);
    }
}
