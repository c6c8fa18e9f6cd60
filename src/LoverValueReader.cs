using System.Collections.Generic;

/// <summary>
/// The lover levels, from Resources/Table/LoverValueReader.txt: one row a level in rising order
/// (columns Level, LoverValue). LoverValue is the total lover value that ends the level: a total
/// below the first row's value is that row's level, and so on; a total past the last row stays at
/// the last level.
/// </summary>
public class LoverValueReader : Singleton<LoverValueReader>
{
    public const string TableName = "LoverValueReader";

    public class TInfo
    {
        public int Level;
        /// <summary>
        /// The total lover value that ends the level.
        /// </summary>
        public int LoverValue;
    }

    readonly List<TInfo> m_Levels = new List<TInfo>();

    /// <summary>
    /// What a total is shown against when the table is empty: level 0 of value 0.
    /// </summary>
    readonly TInfo m_None = new TInfo();

    public LoverValueReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.Level = row.GetInt("Level");
            info.LoverValue = row.GetInt("LoverValue");
            m_Levels.Add(info);
        }
    }

    /// <summary>
    /// The level the total lover value is in; never null.
    /// </summary>
    public TInfo GetLoverInfo(long totalLoverValue)
    {
        for (int i = 0; i < m_Levels.Count; i++)
        {
            if (totalLoverValue < m_Levels[i].LoverValue)
            {
                return m_Levels[i];
            }
        }
        return m_Levels.Count > 0 ? m_Levels[m_Levels.Count - 1] : m_None;
    }

    public int GetLoverLevel(long totalLoverValue)
    {
        return GetLoverInfo(totalLoverValue).Level;
    }

    /// <summary>
    /// The total over its level's LoverValue, from 0 to 1 (the "total/LoverValue" the bar's label
    /// shows); 0 when the level has no value.
    /// </summary>
    public float GetLoverValueProgress(long totalLoverValue)
    {
        TInfo info = GetLoverInfo(totalLoverValue);
        if (info.LoverValue <= 0)
        {
            return 0f;
        }
        float progress = (float)totalLoverValue / info.LoverValue;
        return progress < 0f ? 0f : (progress > 1f ? 1f : progress);
    }
}
