/// <summary>
/// The sign-in pages (ActMode.ACT_MODE_SIGNIN): one prize for each day signed in, shown on
/// SignInPanel (an ActGiftPanel), whose buttons ActProxy handles.
/// </summary>
public class SignInProxy : Singleton<SignInProxy>
{
    readonly ActPages m_Pages = new ActPages(ActMode.ACT_MODE_SIGNIN, UIPath.SignInPanel);

    /// <summary>
    /// Registers the page of each activity of ActMode.ACT_MODE_SIGNIN with the proxy of the panel
    /// that lists it, and sets each page's red point to its claimable entries.
    /// </summary>
    public void RegisterEvent()
    {
        m_Pages.RegisterEvent();
    }
}
