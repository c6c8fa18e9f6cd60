/// <summary>
/// A role's or an item's gender as a number. The values are bits, numbered as SDO.Gender: an item
/// for both genders is COMMON (MALE | FEMALE), so `(itemGender & roleGender) != 0` tells whether
/// the role may use the item.
/// </summary>
public static class GenderPolicy
{
    public const uint MALE = 1;
    public const uint FEMALE = 2;
    public const uint COMMON = MALE | FEMALE;
}
