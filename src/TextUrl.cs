/// <summary>
/// The link data of a chat line's rich text: its type and, after '*', what it names.
/// </summary>
public class TextUrl
{
    public enum UrlType
    {
        Role = ChatLinkType.RoleInfo,
        Record = ChatLinkType.Record,
    }
}
