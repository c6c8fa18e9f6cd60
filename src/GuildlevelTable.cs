using System.Collections.Generic;

/// <summary>
/// The guild levels, from Resources/Table/GuildlevelTable.txt (columns Level, DayLimit, Wealth).
/// </summary>
public class GuildlevelTable : Singleton<GuildlevelTable>
{
    public const string TableName = "GuildlevelTable";

    readonly Dictionary<int, GuildLevelVo> m_Datas = new Dictionary<int, GuildLevelVo>();

    public GuildlevelTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            GuildLevelVo vo = new GuildLevelVo();
            vo.Level = row.GetInt("Level");
            vo.DayLimit = row.GetUInt("DayLimit");
            vo.Wealth = row.GetUInt("Wealth");
            m_Datas[vo.Level] = vo;
        }
    }

    /// <summary>
    /// The level's row, or null when the table lacks it.
    /// </summary>
    public GuildLevelVo GetItem(int level)
    {
        GuildLevelVo vo;
        m_Datas.TryGetValue(level, out vo);
        return vo;
    }
}

/// <summary>
/// One guild level of GuildlevelTable.
/// </summary>
public class GuildLevelVo
{
    public int Level;
    /// <summary>
    /// The wealth a member may donate a day (multiplied by the VIP value when there is one).
    /// </summary>
    public uint DayLimit;
    /// <summary>
    /// The guild wealth the level holds at most (the facility bar's full value).
    /// </summary>
    public uint Wealth;
}
