/// <summary>
/// Paging of the achievement box to the level before or after the one it shows.
/// </summary>
public enum ChangeBoxType
{
    Previous = 0,
    Last = Previous,
    Next = 1,
}
