/// <summary>
/// The pages of the quick attribute sheet: the outfit's attribute values and its skills.
/// </summary>
public enum AttrQuickPage
{
    Attribute = 0,
    Skill = 1,
}
