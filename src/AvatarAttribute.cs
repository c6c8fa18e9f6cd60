/// <summary>
/// The attribute the avatar lists sort by, picked in the filter panel's attribute page: none, or
/// one of the six values StoreProxy.ItemAttributeValues returns (Attribute_1 is its value 0).
/// </summary>
public enum AvatarAttribute
{
    Attribute_null = 0,
    Attribute_1 = 1,
    Attribute_2 = 2,
    Attribute_3 = 3,
    Attribute_4 = 4,
    Attribute_5 = 5,
    Attribute_6 = 6,
}
