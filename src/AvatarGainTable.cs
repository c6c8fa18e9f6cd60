using System.Collections.Generic;

/// <summary>
/// The suits of the collection and the prizes for collecting them, from
/// Resources/Table/AvatarGainTable.txt (columns suitBox: the suit's item id, type: its category,
/// from 1, prize and prize2: the two prizes as "itemId-count" pairs separated by '|', as
/// PokedexHelper.Prize reads them).
/// </summary>
public class AvatarGainTable : Singleton<AvatarGainTable>
{
    public const string TableName = "AvatarGainTable";

    public class TInfo
    {
        public int suitBox;
        public int type;
        public string prize;
        public string prize2;
    }

    /// <summary>
    /// The suits of each category, in table order.
    /// </summary>
    public Dictionary<int, List<TInfo>> suitdatas = new Dictionary<int, List<TInfo>>();

    readonly Dictionary<int, TInfo> m_Suits = new Dictionary<int, TInfo>();

    public AvatarGainTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.suitBox = row.GetInt("suitBox");
            info.type = row.GetInt("type");
            info.prize = row.GetString("prize").Trim();
            info.prize2 = row.GetString("prize2").Trim();
            if (m_Suits.ContainsKey(info.suitBox))
            {
                continue;
            }
            m_Suits.Add(info.suitBox, info);
            List<TInfo> suits;
            if (!suitdatas.TryGetValue(info.type, out suits))
            {
                suits = new List<TInfo>();
                suitdatas.Add(info.type, suits);
            }
            suits.Add(info);
        }
    }

    /// <summary>
    /// The suit's first prize; empty when the suit has none.
    /// </summary>
    public string GetItem(int suitBox)
    {
        TInfo info;
        return m_Suits.TryGetValue(suitBox, out info) ? info.prize : string.Empty;
    }

    /// <summary>
    /// The suit's second prize; empty when the suit has none.
    /// </summary>
    public string GetItem2(int suitBox)
    {
        TInfo info;
        return m_Suits.TryGetValue(suitBox, out info) ? info.prize2 : string.Empty;
    }
}
