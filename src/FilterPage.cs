/// <summary>
/// The pages of the avatar filter panel: style labels, the attribute to sort by, and a search by
/// name.
/// </summary>
public enum FilterPage
{
    Label = 0,
    Attribute = 1,
    Search = 2,
}
