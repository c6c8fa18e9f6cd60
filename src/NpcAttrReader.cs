using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The NPC opponents, by id, from Resources/Table/NpcAttrReader.txt (columns id, namex, gender,
/// headPicId, level, power, attrs, skills, skillRaritys). attrs holds the six attributes in
/// RoleAttrInfo order (nMan, nInt, nDex, nPer, nCha, nFee); skills and skillRaritys pair by index.
/// The three lists are separated by ','.
/// </summary>
public class NpcAttrReader : Singleton<NpcAttrReader>
{
    public const string TableName = "NpcAttrReader";

    public class TInfo
    {
        public int id;
        public string namex;
        /// <summary>
        /// An SDO.Gender value.
        /// </summary>
        public int gender;
        public int headPicId;
        public int level;
        public int power;
        public List<int> attrs;
        public List<int> skills;
        public List<int> skillRaritys;
    }

    readonly Dictionary<int, TInfo> m_Items = new Dictionary<int, TInfo>();

    public NpcAttrReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.id = row.GetInt("id");
            info.namex = row.GetString("namex");
            info.gender = row.GetInt("gender");
            info.headPicId = row.GetInt("headPicId");
            info.level = row.GetInt("level");
            info.power = row.GetInt("power");
            info.attrs = ReadInts(row.GetString("attrs"));
            info.skills = ReadInts(row.GetString("skills"));
            info.skillRaritys = ReadInts(row.GetString("skillRaritys"));
            m_Items[info.id] = info;
        }
    }

    static List<int> ReadInts(string cell)
    {
        List<int> values = new List<int>();
        foreach (string part in cell.Split(','))
        {
            int value;
            if (int.TryParse(part.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                values.Add(value);
            }
        }
        return values;
    }

    /// <summary>
    /// The NPC, or null for an id the table lacks.
    /// </summary>
    public TInfo GetItem(int id)
    {
        TInfo info;
        return m_Items.TryGetValue(id, out info) ? info : null;
    }

    /// <summary>
    /// The NPC's level as a label shows it (as a role's level is shown: the number alone); empty
    /// for an id the table lacks.
    /// </summary>
    public string GetLevelString(int id)
    {
        TInfo info = GetItem(id);
        return info != null ? info.level.ToString() : string.Empty;
    }

    /// <summary>
    /// The NPC's name; empty for an id the table lacks.
    /// </summary>
    public string GetNPCName(int id)
    {
        TInfo info = GetItem(id);
        return info != null ? info.namex : string.Empty;
    }
}
