/// <summary>
/// The pages of the guild panel's member tab.
/// </summary>
public enum MemberPage
{
    Listing = 0,
    Apply = 1,
    Event = 2,
}
