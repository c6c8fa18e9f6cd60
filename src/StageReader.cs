using System;
using System.Collections.Generic;

/// <summary>
/// What each mission level costs, gives and plays, from Resources/Table/StageReader.txt: one row
/// a level (columns id, stamina, times, typex, bg, bgm, lua, npcIds, prices, agPrices, clothList,
/// matePrices, DropParts, GradeReq). Lists of numbers are written "a|b|c"; award lists
/// "itemId-quantity|itemId-quantity".
/// </summary>
public class StageReader : Singleton<StageReader>
{
    public const string TableName = "StageReader";

    public struct TKey
    {
        /// <summary>
        /// The level id.
        /// </summary>
        public int id;

        public TKey(int id)
        {
            this.id = id;
        }
    }

    public class TInfo
    {
        public TKey key;
        /// <summary>
        /// Stamina paid for one run.
        /// </summary>
        public int stamina;
        /// <summary>
        /// Runs allowed a day.
        /// </summary>
        public int times;
        /// <summary>
        /// The level's kind: above 0 it plays the script template "templet" + typex; 3 and -3 are
        /// outfit grading levels.
        /// </summary>
        public int typex;
        /// <summary>
        /// The story id handed to the level's script; 0 for none.
        /// </summary>
        public int bg;
        /// <summary>
        /// The background music handed to the level's script; empty for none.
        /// </summary>
        public string bgm;
        /// <summary>
        /// The dialog ids handed to the level's script as dialogID01, dialogID02 ...; 0 skips one.
        /// </summary>
        public int[] lua;
        /// <summary>
        /// The NPC dancers of the level.
        /// </summary>
        public List<int> npcIds;
        /// <summary>
        /// First-clear awards.
        /// </summary>
        public List<Award> prices;
        /// <summary>
        /// Awards for clearing again.
        /// </summary>
        public List<Award> agPrices;
        /// <summary>
        /// Clothes that may drop.
        /// </summary>
        public List<Award> clothList;
        /// <summary>
        /// Materials that may drop.
        /// </summary>
        public List<Award> matePrices;
        /// <summary>
        /// Drop part ids that may drop.
        /// </summary>
        public List<uint> DropParts;
        /// <summary>
        /// The outfit grade needed to pass an outfit grading level.
        /// </summary>
        public int GradeReq;
    }

    readonly Dictionary<int, TInfo> m_Datas = new Dictionary<int, TInfo>();

    public StageReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.key = new TKey(row.GetInt("id"));
            info.stamina = row.GetInt("stamina");
            info.times = row.GetInt("times");
            info.typex = row.GetInt("typex");
            info.bg = row.GetInt("bg");
            info.bgm = row.GetString("bgm");
            info.lua = ParseInts(row.GetString("lua")).ToArray();
            info.npcIds = ParseInts(row.GetString("npcIds"));
            info.prices = Award.ParseList(row.GetString("prices"));
            info.agPrices = Award.ParseList(row.GetString("agPrices"));
            info.clothList = Award.ParseList(row.GetString("clothList"));
            info.matePrices = Award.ParseList(row.GetString("matePrices"));
            info.DropParts = ParseInts(row.GetString("DropParts")).ConvertAll(part => (uint)part);
            info.GradeReq = row.GetInt("GradeReq");
            m_Datas[info.key.id] = info;
        }
    }

    /// <summary>
    /// The level's row, or null when the table lacks it.
    /// </summary>
    public TInfo GetItem(TKey key)
    {
        return GetItem(key.id);
    }

    public TInfo GetItem(int id)
    {
        TInfo info;
        m_Datas.TryGetValue(id, out info);
        return info;
    }

    static List<int> ParseInts(string cell)
    {
        List<int> values = new List<int>();
        foreach (string part in cell.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int value;
            if (int.TryParse(part.Trim(), out value))
            {
                values.Add(value);
            }
        }
        return values;
    }
}

/// <summary>
/// One award of a table: an item and its quantity (awardType 0). PartAward, a drop part, is type 1.
/// </summary>
public class Award
{
    public int awardType;
    public int itemId;
    public int quantity;

    /// <summary>
    /// Reads an award list written "itemId-quantity|itemId-quantity"; an entry without a quantity
    /// counts 1, an entry that is not a number is skipped.
    /// </summary>
    public static List<Award> ParseList(string cell)
    {
        List<Award> awards = new List<Award>();
        if (string.IsNullOrEmpty(cell))
        {
            return awards;
        }
        foreach (string entry in cell.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = entry.Split('-');
            Award award = new Award();
            if (!int.TryParse(parts[0].Trim(), out award.itemId))
            {
                continue;
            }
            award.quantity = 1;
            if (parts.Length > 1)
            {
                int.TryParse(parts[1].Trim(), out award.quantity);
            }
            awards.Add(award);
        }
        return awards;
    }
}
