/// <summary>
/// The pages of the guild panel's manage tab.
/// </summary>
public enum ManagePage
{
    PostSetting = 0,
    InfoSetting = 1,
}
