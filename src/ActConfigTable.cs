using System.Collections.Generic;
using System.Globalization;
using SDO;

/// <summary>
/// The activity entries, by id, from Resources/Table/ActConfigTable.txt: one column for each
/// ActVo field, named after it. A prize list cell is "itemId:quantity" pairs separated by ';'
/// (e.g. "20200008:1;5274:2").
/// </summary>
public class ActConfigTable : Singleton<ActConfigTable>
{
    public const string TableName = "ActConfigTable";

    readonly Dictionary<uint, ActVo> m_Items = new Dictionary<uint, ActVo>();
    readonly List<ActVo> m_List = new List<ActVo>();

    public ActConfigTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            ActVo vo = new ActVo();
            vo.ID = row.GetUInt("ID");
            vo.BigType = row.GetUInt("BigType");
            vo.Type = row.GetUInt("Type");
            vo.TypePage = row.GetUInt("TypePage");
            vo.Mode = row.GetUInt("Mode");
            vo.ActBatch = row.GetUInt("ActBatch");
            vo.PreTime = row.GetInt("PreTime");
            vo.ExtraStartTime = row.GetInt("ExtraStartTime");
            vo.ExtraEndTime = row.GetInt("ExtraEndTime");
            vo.ProgressType = row.GetInt("ProgressType");
            vo.Option_6 = row.GetUInt("Option_6");
            vo.Option_7 = row.GetUInt("Option_7");
            vo.Option_8 = row.GetUInt("Option_8");
            vo.Mainttl = row.GetString("Mainttl");
            vo.Subttl = row.GetString("Subttl");
            vo.TypeDesc = row.GetString("TypeDesc");
            vo.SubTypeDesc = row.GetString("SubTypeDesc");
            vo.OptionDesc = row.GetString("OptionDesc");
            vo.iconName = row.GetString("iconName");
            vo.PrizeList = ParseItems(row.GetString("PrizeList"));
            vo.TimePrizeList = ParseItems(row.GetString("TimePrizeList"));
            vo.UsePrizeList = ParseItems(row.GetString("UsePrizeList"));
            if (m_Items.ContainsKey(vo.ID))
            {
                m_List.Remove(m_Items[vo.ID]);
            }
            m_Items[vo.ID] = vo;
            m_List.Add(vo);
        }
    }

    /// <summary>
    /// Reads a cell of "itemId:quantity" pairs separated by ';'; a pair without a quantity counts
    /// one. Other tables' item lists are written the same way.
    /// </summary>
    public static List<ItemBase> ParseItems(string cell)
    {
        List<ItemBase> items = new List<ItemBase>();
        if (string.IsNullOrEmpty(cell))
        {
            return items;
        }
        foreach (string pair in cell.Split(';'))
        {
            string[] parts = pair.Split(':');
            int itemId;
            if (!int.TryParse(parts[0].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out itemId))
            {
                continue;
            }
            uint quantity = 1;
            if (parts.Length > 1)
            {
                uint.TryParse(parts[1].Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out quantity);
            }
            ItemBase item = new ItemBase();
            item.nItemID = itemId;
            item.nQuantity = quantity;
            items.Add(item);
        }
        return items;
    }

    /// <summary>
    /// The entry, or null for an id the table lacks.
    /// </summary>
    public ActVo GetItem(uint id)
    {
        ActVo vo;
        return m_Items.TryGetValue(id, out vo) ? vo : null;
    }

    /// <summary>
    /// The entries of one page, in table order; empty when the page has none.
    /// </summary>
    public List<ActVo> GetItemList(uint bigType, uint type)
    {
        List<ActVo> list = new List<ActVo>();
        foreach (ActVo vo in m_List)
        {
            if (vo.BigType == bigType && vo.Type == type)
            {
                list.Add(vo);
            }
        }
        return list;
    }
}
