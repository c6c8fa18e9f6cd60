/// <summary>
/// The views of the friend panel's message area (its StackView), in their order: the chat with
/// the chosen friend, a system character's page, the open mail, and the stamina gifts.
/// </summary>
public enum MessagePanelViewIndex
{
    focusWarp = 0,
    sysInfo = 1,
    mailWarp = 2,
    StaminaWarp = 3,
}
