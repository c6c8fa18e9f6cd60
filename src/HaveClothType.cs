/// <summary>
/// Whether the role has collected a piece of clothing: not at all (HaveClothTypeNone, also
/// spelled HaveClothTypeNotHave), for good, or for a time (aging).
/// </summary>
public enum HaveClothType
{
    HaveClothTypeNone = 0,
    HaveClothTypeNotHave = HaveClothTypeNone,
    HaveClothTypeHave = 1,
    haveClothTypeAging = 2,
}
