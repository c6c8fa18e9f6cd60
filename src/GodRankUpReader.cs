using System.Collections.Generic;

/// <summary>
/// What ranking up the god suits and god hairs costs, shown in their rule panel, from
/// Resources/Table/GodRankUpReader.txt (columns list, rank, material, clip, addQuantity). The
/// column list names the table a row belongs to: suits or hairs.
/// </summary>
public class GodRankUpReader : Singleton<GodRankUpReader>
{
    public const string TableName = "GodRankUpReader";

    public class TInfo
    {
        public int rank;
        /// <summary>
        /// The material spent, as shown.
        /// </summary>
        public string material;
        /// <summary>
        /// The chips spent, as shown.
        /// </summary>
        public string clip;
        /// <summary>
        /// The time added, as shown.
        /// </summary>
        public string addQuantity;
    }

    /// <summary>
    /// The suit rows by rank, in table order.
    /// </summary>
    public Dictionary<int, TInfo> suits = new Dictionary<int, TInfo>();

    /// <summary>
    /// The hair rows by rank, in table order.
    /// </summary>
    public Dictionary<int, TInfo> hairs = new Dictionary<int, TInfo>();

    public GodRankUpReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            string list = row.GetString("list").Trim();
            Dictionary<int, TInfo> target = list == "suits" ? suits : list == "hairs" ? hairs : null;
            if (target == null)
            {
                continue;
            }
            TInfo info = new TInfo();
            info.rank = row.GetInt("rank");
            info.material = row.GetString("material");
            info.clip = row.GetString("clip");
            info.addQuantity = row.GetString("addQuantity");
            target[info.rank] = info;
        }
    }
}
