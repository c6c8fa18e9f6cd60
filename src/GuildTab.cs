/// <summary>
/// The tabs of the guild panel. Its name is also the string-table key of the tab's title.
/// </summary>
public enum GuildTab
{
    None = 0,
    Info = 1,
    Member = 2,
    Manage = 3,
    Facility = 4,
}
