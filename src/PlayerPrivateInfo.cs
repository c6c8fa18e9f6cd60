using System.Collections.Generic;
using SDO;

/// <summary>
/// What the client knows of a role that only the role itself sees: the server's private record
/// (privateInfo) and the role's currencies.
/// </summary>
public class PlayerPrivateInfo
{
    public RolePrivateInfo privateInfo = new RolePrivateInfo();

    // The role's currencies by type; a currency not told yet counts 0.
    private readonly Dictionary<AssetType, int> m_Assets = new Dictionary<AssetType, int>();

    /// <summary>
    /// Real money (jewels).
    /// </summary>
    public int Money
    {
        get { return GetAssetValue(AssetType.ASSET_MONEY); }
    }

    /// <summary>
    /// Game coins.
    /// </summary>
    public int GCoin
    {
        get { return GetAssetValue(AssetType.ASSET_GAMECOIN); }
    }

    public int Stamina
    {
        get { return GetAssetValue(AssetType.ASSET_STAMINA); }
    }

    /// <summary>
    /// How much the role has of the currency.
    /// </summary>
    public int GetAssetValue(AssetType type)
    {
        int value;
        return m_Assets.TryGetValue(type, out value) ? value : 0;
    }

    /// <summary>
    /// Takes the role's total of the currency, as the server tells it.
    /// </summary>
    public void SetAssetValue(AssetType type, int value)
    {
        m_Assets[type] = value;
    }
}
