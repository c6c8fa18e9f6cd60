/// <summary>
/// The tip boxes TooltipsManager keeps, one of each; the "2" boxes are second copies shown beside
/// the first (e.g. the equipped item next to the hovered one).
/// </summary>
public enum ToolTipType
{
    Text,
    CommonSimple,
    Item,
    Item2,
    TitleItem,
    TitleItem2,
    AvatarView,
    NpcProperty,
    Skill,
}
