/// <summary>
/// The tabs of the store and of the avatar style screen; GoodsReader lists each tab's goods. The
/// style screen names the cloth and beauty tabs avatar and beauty.
/// </summary>
public enum StoreGroupType
{
    EGroupGenderAll = 0,
    EGroupCloth = 1,
    avatar = EGroupCloth,
    EGroupBeauty = 2,
    beauty = EGroupBeauty,
    EGroupItem = 3,
    EGroupBlackStore = 4,
    EGroupClothing = 5,
}
