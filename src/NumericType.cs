/// <summary>
/// The role's numeric values that are bought like a currency; each has the value of its
/// SDO.AssetType, which the buy panel takes.
/// </summary>
public enum NumericType
{
    Stamina = SDO.AssetType.ASSET_STAMINA,
    Energe = SDO.AssetType.ASSET_ENERGE,
}
