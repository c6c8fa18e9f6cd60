using System.Collections.Generic;

/// <summary>
/// The lucky draw's material prizes for its reward view, from
/// Resources/Table/LuckRewardViewMaterialTable.txt (columns itemID, High, Low, startTime,
/// endTime; Low 2: in the low draw's list, High 3: in the high draw's list, High 9: in the top
/// prizes' list).
/// </summary>
public class LuckRewardViewMaterialTable : Singleton<LuckRewardViewMaterialTable>
{
    public const string TableName = "LuckRewardViewMaterialTable";

    /// <summary>
    /// Every row, in table order.
    /// </summary>
    public readonly List<LuckyItemID> datas = new List<LuckyItemID>();

    public LuckRewardViewMaterialTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            datas.Add(LuckRewardViewTable.Read(row));
        }
    }
}
