using System.Collections.Generic;

/// <summary>
/// Every item of the game, from Resources/Table/ItemReader.txt: one row an item, with the columns
/// Id, Name, Desc, Icon, Type, Kind, Gender, useMeans, Click, SuitID, SuitList, paramss,
/// selectBoxParamss, Option, opentime, effectlevel (ItemData says how each cell is written).
/// </summary>
public class ItemReader : Singleton<ItemReader>
{
    public const string TableName = "ItemReader";

    /// <summary>
    /// Every item by id.
    /// </summary>
    public Dictionary<uint, ItemData> datas = new Dictionary<uint, ItemData>();

    /// <summary>
    /// The ids of the items of each set, by SuitID (items with no set are left out).
    /// </summary>
    public Dictionary<uint, List<uint>> suitList = new Dictionary<uint, List<uint>>();

    /// <summary>
    /// The ids of the cloth and beauty items each gender (GenderPolicy.FEMALE, MALE) may wear, in
    /// table order.
    /// </summary>
    public Dictionary<uint, List<uint>> allcloth = new Dictionary<uint, List<uint>>();

    /// <summary>
    /// The chip that makes each item, by the item's id.
    /// </summary>
    readonly Dictionary<uint, uint> m_ItemChips = new Dictionary<uint, uint>();

    public ItemReader()
    {
        allcloth[GenderPolicy.FEMALE] = new List<uint>();
        allcloth[GenderPolicy.MALE] = new List<uint>();

        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            ItemData item = new ItemData(row);
            if (item.Id == 0)
            {
                continue;
            }
            if (datas.ContainsKey(item.Id))
            {
                sdolib.DebugerLog.LogError("ItemReader: item " + item.Id + " is listed twice");
                continue;
            }
            datas.Add(item.Id, item);

            if (item.SuitID != 0)
            {
                List<uint> ids;
                if (!suitList.TryGetValue(item.SuitID, out ids))
                {
                    ids = new List<uint>();
                    suitList.Add(item.SuitID, ids);
                }
                ids.Add(item.Id);
            }
            if (item.isCloth || item.isBeauty)
            {
                foreach (KeyValuePair<uint, List<uint>> gender in allcloth)
                {
                    if ((item.Gender & gender.Key) != 0)
                    {
                        gender.Value.Add(item.Id);
                    }
                }
            }
            uint madeItem = ChipTarget(item);
            if (madeItem != 0 && !m_ItemChips.ContainsKey(madeItem))
            {
                m_ItemChips.Add(madeItem, item.Id);
            }
        }
    }

    /// <summary>
    /// The item, or null when the table has no such id.
    /// </summary>
    public ItemData GetItem(uint id)
    {
        ItemData item;
        datas.TryGetValue(id, out item);
        return item;
    }

    /// <summary>
    /// The item by an id held as int (as some protocol fields hold it), or null.
    /// </summary>
    public ItemData GetItem(int id)
    {
        return id < 0 ? null : GetItem((uint)id);
    }

    /// <summary>
    /// The item a chip makes (its first option), or 0 when the id is not a chip.
    /// </summary>
    public uint GetChipToItem(uint chipId)
    {
        return ChipTarget(GetItem(chipId));
    }

    /// <summary>
    /// The chip that makes the item, or 0 when no chip makes it.
    /// </summary>
    public uint GetItemChip(uint itemId)
    {
        uint chipId;
        m_ItemChips.TryGetValue(itemId, out chipId);
        return chipId;
    }

    static uint ChipTarget(ItemData chip)
    {
        if (chip == null || !chip.isChip || chip.Option.Length == 0)
        {
            return 0;
        }
        return chip.Option[0];
    }
}
