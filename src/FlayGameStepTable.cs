using System.Collections.Generic;
using SDO;

/// <summary>
/// An event of the flying-chess board: the tile icon and the mascot's animation event. Ids are
/// the ANIM value of a tile; -1 is the small chest, -2 the big chest, -3 a normal tile.
/// </summary>
public class FlayGameStepInfo
{
    public int id;
    public string ICON;
    public int Action;
}

/// <summary>
/// The prizes of one step of the flying-chess board: the big prize (whose first item is shown)
/// and the small ones.
/// </summary>
public class FlayGameStepGoods
{
    public int id;
    public List<ItemBase> BigItem;
    public List<ItemBase> SmallItem;
}

/// <summary>
/// The flying-chess board's events, by id, from Resources/Table/FlayGameStepTable.txt (columns
/// id, ICON, Action), and its prizes by step (from 1), from
/// Resources/Table/FlayGameStepTableGoods.txt (columns id, BigItem, SmallItem; item lists as in
/// ActConfigTable: "itemId:quantity" pairs separated by ';').
/// </summary>
public class FlayGameStepTable : Singleton<FlayGameStepTable>
{
    public const string TableName = "FlayGameStepTable";
    public const string GoodsTableName = "FlayGameStepTableGoods";

    readonly Dictionary<int, FlayGameStepInfo> m_Items = new Dictionary<int, FlayGameStepInfo>();

    /// <summary>
    /// The prizes by step.
    /// </summary>
    public readonly Dictionary<int, FlayGameStepGoods> datagoods = new Dictionary<int, FlayGameStepGoods>();

    public FlayGameStepTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            FlayGameStepInfo info = new FlayGameStepInfo();
            info.id = row.GetInt("id");
            info.ICON = row.GetString("ICON");
            info.Action = row.GetInt("Action");
            m_Items[info.id] = info;
        }
        foreach (TableLoader.Row row in TableLoader.Load(GoodsTableName))
        {
            FlayGameStepGoods goods = new FlayGameStepGoods();
            goods.id = row.GetInt("id");
            goods.BigItem = ActConfigTable.ParseItems(row.GetString("BigItem"));
            goods.SmallItem = ActConfigTable.ParseItems(row.GetString("SmallItem"));
            datagoods[goods.id] = goods;
        }
    }

    /// <summary>
    /// The event, or null for an id the table lacks.
    /// </summary>
    public FlayGameStepInfo GetItem(int id)
    {
        FlayGameStepInfo info;
        return m_Items.TryGetValue(id, out info) ? info : null;
    }
}
