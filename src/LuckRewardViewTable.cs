using System.Collections.Generic;

/// <summary>
/// The lucky draw's prizes for its reward view, from Resources/Table/LuckRewardViewTable.txt
/// (columns itemID, High, Low, startTime, endTime; High above 0: in the high draw's list, Low
/// above 0: in the low draw's list).
/// </summary>
public class LuckRewardViewTable : Singleton<LuckRewardViewTable>
{
    public const string TableName = "LuckRewardViewTable";

    /// <summary>
    /// Every row, in table order.
    /// </summary>
    public readonly List<LuckyItemID> datas = new List<LuckyItemID>();

    public LuckRewardViewTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            datas.Add(Read(row));
        }
    }

    /// <summary>
    /// The prize of one row of this table or of LuckRewardViewMaterialTable.
    /// </summary>
    public static LuckyItemID Read(TableLoader.Row row)
    {
        LuckyItemID item = new LuckyItemID();
        item.itemID = row.GetUInt("itemID");
        item.High = row.GetInt("High");
        item.Low = row.GetInt("Low");
        item.startTime = row.GetInt("startTime");
        item.endTime = row.GetInt("endTime");
        return item;
    }
}
