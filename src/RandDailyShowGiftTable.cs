using System.Collections.Generic;

/// <summary>
/// The prizes the daily random gift can give, shown on its preview's tabs, from
/// Resources/Table/RandDailyShowGiftTable.txt (columns type, itemId): one row for each item, whose
/// type is its tab (1 clothes, 2 props, 3 accessories).
/// </summary>
public class RandDailyShowGiftTable : Singleton<RandDailyShowGiftTable>
{
    public const string TableName = "RandDailyShowGiftTable";

    readonly Dictionary<int, List<uint>> m_Types = new Dictionary<int, List<uint>>();

    public RandDailyShowGiftTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            int type = row.GetInt("type");
            List<uint> items;
            if (!m_Types.TryGetValue(type, out items))
            {
                items = new List<uint>();
                m_Types.Add(type, items);
            }
            items.Add(row.GetUInt("itemId"));
        }
    }

    /// <summary>
    /// The item ids of the type, in table order; a new list, empty when the type has none.
    /// </summary>
    public List<uint> GetListForType(int type)
    {
        List<uint> items;
        return m_Types.TryGetValue(type, out items) ? new List<uint>(items) : new List<uint>();
    }
}
