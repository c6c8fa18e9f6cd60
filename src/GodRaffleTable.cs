using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One day of the god raffle: its date ("yyyyMMdd"), text, main item and four prize items. Each
/// item1..item4 holds one item id for each gender: index 0 male, index 1 female.
/// </summary>
public class GodInfoTabel
{
    public string date;
    public string Desc;
    public uint itemId;
    public uint[] item1;
    public uint[] item2;
    public uint[] item3;
    public uint[] item4;
}

/// <summary>
/// The god raffle's days, from Resources/Table/GodRaffleTable.txt (columns date, Desc, itemId,
/// item1, item2, item3, item4; each item cell is the male and the female item id separated by
/// ',', or one id for both).
/// </summary>
public class GodRaffleTable : Singleton<GodRaffleTable>
{
    public const string TableName = "GodRaffleTable";

    /// <summary>
    /// Every day, in table order.
    /// </summary>
    public readonly List<GodInfoTabel> datas = new List<GodInfoTabel>();

    public GodRaffleTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            GodInfoTabel info = new GodInfoTabel();
            info.date = row.GetString("date").Trim();
            info.Desc = row.GetString("Desc");
            info.itemId = row.GetUInt("itemId");
            info.item1 = ReadPair(row.GetString("item1"));
            info.item2 = ReadPair(row.GetString("item2"));
            info.item3 = ReadPair(row.GetString("item3"));
            info.item4 = ReadPair(row.GetString("item4"));
            datas.Add(info);
        }
    }

    static uint[] ReadPair(string cell)
    {
        string[] parts = cell.Split(',');
        uint[] pair = new uint[2];
        uint.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out pair[0]);
        pair[1] = pair[0];
        if (parts.Length > 1)
        {
            uint.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out pair[1]);
        }
        return pair;
    }

    /// <summary>
    /// The day of that date ("yyyyMMdd"), or null when the table lacks it.
    /// </summary>
    public GodInfoTabel GetItem(string date)
    {
        foreach (GodInfoTabel info in datas)
        {
            if (info.date == date)
            {
                return info;
            }
        }
        return null;
    }
}
