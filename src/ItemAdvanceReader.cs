using System.Collections.Generic;

/// <summary>
/// Items that can be advanced (wings upgraded to flying) and what it costs, from
/// Resources/Table/ItemAdvanceReader.txt (columns itemId, costItemId, costCount).
/// </summary>
public class ItemAdvanceReader : Singleton<ItemAdvanceReader>
{
    public const string TableName = "ItemAdvanceReader";

    public class TInfo
    {
        public int costItemId;
        public int costCount;
    }

    readonly Dictionary<int, TInfo> m_Items = new Dictionary<int, TInfo>();

    public ItemAdvanceReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.costItemId = row.GetInt("costItemId");
            info.costCount = row.GetInt("costCount");
            m_Items[row.GetInt("itemId")] = info;
        }
    }

    /// <summary>
    /// The item's advance cost, or null when the item cannot be advanced.
    /// </summary>
    public TInfo GetItem(int itemId)
    {
        TInfo info;
        m_Items.TryGetValue(itemId, out info);
        return info;
    }
}
