/// <summary>
/// The resource packages downloaded apart from the client: the interface art, the avatars, the
/// songs, and the whole set.
/// </summary>
public enum MultiExternalPackage
{
    UI = 1,
    Avatar = 2,
    Song = 3,
    Total = 4,
}
