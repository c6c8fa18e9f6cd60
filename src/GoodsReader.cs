using System;
using System.Collections.Generic;

/// <summary>
/// The goods of the store, from Resources/Table/GoodsReader.txt, one row a goods, with the columns
/// ID, prices, isMoney, isGameCoin, isNew, isNoShowBuy, isOutOfSale, OnSaleTime, Sort (see
/// GoodsData) and StoreGroup: the StoreGroupType values (numbers, separated by ',') of the store
/// tabs that list the goods.
/// </summary>
public class GoodsReader : Singleton<GoodsReader>
{
    public const string TableName = "GoodsReader";

    /// <summary>
    /// Every goods by id.
    /// </summary>
    public Dictionary<uint, GoodsData> datas = new Dictionary<uint, GoodsData>();

    /// <summary>
    /// The goods ids of each store tab, in table order, for each gender (GenderPolicy.FEMALE,
    /// MALE): only goods whose item that gender may use. Every tab is there, empty when no goods
    /// lists it.
    /// </summary>
    public Dictionary<uint, Dictionary<StoreGroupType, List<uint>>> storeTypeDatas = new Dictionary<uint, Dictionary<StoreGroupType, List<uint>>>();

    public GoodsReader()
    {
        uint[] genders = new uint[] { GenderPolicy.FEMALE, GenderPolicy.MALE };
        foreach (uint gender in genders)
        {
            Dictionary<StoreGroupType, List<uint>> groups = new Dictionary<StoreGroupType, List<uint>>();
            foreach (StoreGroupType group in Enum.GetValues(typeof(StoreGroupType)))
            {
                groups[group] = new List<uint>();
            }
            storeTypeDatas[gender] = groups;
        }

        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            GoodsData goods = new GoodsData(row);
            if (goods.ID == 0)
            {
                continue;
            }
            if (datas.ContainsKey(goods.ID))
            {
                sdolib.DebugerLog.LogError("GoodsReader: goods " + goods.ID + " is listed twice");
                continue;
            }
            datas.Add(goods.ID, goods);
            if (goods.item == null)
            {
                continue;
            }
            foreach (string cell in row.GetString("StoreGroup").Split(','))
            {
                int group;
                if (!int.TryParse(cell.Trim(), out group))
                {
                    continue;
                }
                foreach (uint gender in genders)
                {
                    if ((goods.item.Gender & gender) == 0)
                    {
                        continue;
                    }
                    List<uint> ids;
                    if (!storeTypeDatas[gender].TryGetValue((StoreGroupType)group, out ids))
                    {
                        ids = new List<uint>();
                        storeTypeDatas[gender].Add((StoreGroupType)group, ids);
                    }
                    ids.Add(goods.ID);
                }
            }
        }
    }

    /// <summary>
    /// The goods, or null when the store does not sell that item.
    /// </summary>
    public GoodsData GetItem(uint id)
    {
        GoodsData goods;
        datas.TryGetValue(id, out goods);
        return goods;
    }
}
