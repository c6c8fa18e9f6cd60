using System.Collections.Generic;

/// <summary>
/// Money goods whose share payable in bind money is set by item rather than by rarity, from
/// Resources/Table/ScoreLimitReader.txt (columns itemId, scoreRate).
/// </summary>
public class ScoreLimitReader : Singleton<ScoreLimitReader>
{
    public const string TableName = "ScoreLimitReader";

    public class TInfo
    {
        /// <summary>
        /// Percent of the money price that may be paid in bind money.
        /// </summary>
        public int scoreRate;
    }

    readonly Dictionary<uint, TInfo> m_Items = new Dictionary<uint, TInfo>();

    public ScoreLimitReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.scoreRate = row.GetInt("scoreRate");
            m_Items[row.GetUInt("itemId")] = info;
        }
    }

    /// <summary>
    /// The item's rate, or null when the item has none of its own.
    /// </summary>
    public TInfo GetItem(uint itemId)
    {
        TInfo info;
        m_Items.TryGetValue(itemId, out info);
        return info;
    }
}
