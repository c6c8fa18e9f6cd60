/*
 * Loads the ItemRankUpMetaReader table once, in the singleton's constructor, and sorts its rows
 * into three lists by the value of the "list" column. Every value is kept as the raw string from
 * the table, so callers parse numbers themselves. A row whose trimmed list value matches none of
 * the three names is dropped without error.
 */
using System.Collections.Generic;

/// <summary>
/// The texts of the three rank-up rule tables, from Resources/Table/ItemRankUpMetaReader.txt. The
/// column list names the table a row belongs to: raritys (columns color, rarity, minRank,
/// maxRank), quantitys (rank, rank1AddQuantity to rank4AddQuantity) or materials (rank,
/// consumeClip, consumeMaterial). Rows keep table order.
/// </summary>
public class ItemRankUpMetaReader : Singleton<ItemRankUpMetaReader>
{
    public const string TableName = "ItemRankUpMetaReader";

    public class RarityInfo
    {
        public string color;
        public string rarity;
        public string minRank;
        public string maxRank;
    }

    public class QuantityInfo
    {
        public string rank;
        public string rank1AddQuantity;
        public string rank2AddQuantity;
        public string rank3AddQuantity;
        public string rank4AddQuantity;
    }

    public class MaterialInfo
    {
        public string rank;
        public string consumeClip;
        public string consumeMaterial;
    }

    /// <summary>
    /// Filled only by the constructor, in the order TableLoader returns the rows. Nothing in this
    /// class clears or reloads them.
    /// </summary>
    public List<RarityInfo> raritys = new List<RarityInfo>();
    public List<QuantityInfo> quantitys = new List<QuantityInfo>();
    public List<MaterialInfo> materials = new List<MaterialInfo>();

    public ItemRankUpMetaReader()
    {
        // Each row is checked against the three names in turn, and the first match builds one info
        // object from that row's columns.
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            // Only this column is trimmed, so " raritys " still matches while the other columns
            // keep any spaces around their values.
            string list = row.GetString("list").Trim();
            if (list == "raritys")
            {
                RarityInfo info = new RarityInfo();
                info.color = row.GetString("color");
                info.rarity = row.GetString("rarity");
                info.minRank = row.GetString("minRank");
                info.maxRank = row.GetString("maxRank");
                raritys.Add(info);
            }
            else if (list == "quantitys")
            {
                QuantityInfo info = new QuantityInfo();
                info.rank = row.GetString("rank");
                info.rank1AddQuantity = row.GetString("rank1AddQuantity");
                info.rank2AddQuantity = row.GetString("rank2AddQuantity");
                info.rank3AddQuantity = row.GetString("rank3AddQuantity");
                info.rank4AddQuantity = row.GetString("rank4AddQuantity");
                quantitys.Add(info);
            }
            else if (list == "materials")
            {
                MaterialInfo info = new MaterialInfo();
                info.rank = row.GetString("rank");
                info.consumeClip = row.GetString("consumeClip");
                info.consumeMaterial = row.GetString("consumeMaterial");
                materials.Add(info);
            }
        }
    }
}
