/// <summary>
/// The news of the game's updates, shown on the information panel.
/// </summary>
public class UpDateInfoProxy : Singleton<UpDateInfoProxy>
{
    /// <summary>
    /// Takes the information panel away if it is open.
    /// </summary>
    public void ClosePanel()
    {
        if (SingletonBehaviour<UIManager>.instance.GetPanel(UIPath.InformationPanel) != null)
        {
            SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.InformationPanel);
        }
    }
}
