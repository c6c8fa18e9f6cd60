/// <summary>
/// The strip of the role's currencies at the top of a panel; each currency is shown by its sprite.
/// </summary>
public static class TopMenuUI
{
    /// <summary>
    /// The sprite of the currency; one without a sprite of its own shows as money.
    /// </summary>
    public static string GetAssetSpriteName(SDO.AssetType type)
    {
        switch (type)
        {
            case SDO.AssetType.GCoin:
                return "goin";
            case SDO.AssetType.ASSET_SCORE:
                return "score_1";
            default:
                return "money";
        }
    }

    public static string GetAssetSpriteName(RALSAVO.AssetType type)
    {
        return GetAssetSpriteName((SDO.AssetType)(int)type);
    }
}
