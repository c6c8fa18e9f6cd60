using System.Collections.Generic;

/// <summary>
/// The items a guild member may donate and the guild wealth each gives, from
/// Resources/Table/GuildItemWealthTable.txt (columns ItemID, Wealth), in file order.
/// </summary>
public class GuildItemWealthTable : Singleton<GuildItemWealthTable>
{
    public const string TableName = "GuildItemWealthTable";

    /// <summary>
    /// The donatable items, in file order.
    /// </summary>
    public readonly List<GuildItemWealthVo> datas = new List<GuildItemWealthVo>();

    readonly Dictionary<uint, GuildItemWealthVo> m_Items = new Dictionary<uint, GuildItemWealthVo>();

    public GuildItemWealthTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            GuildItemWealthVo vo = new GuildItemWealthVo();
            vo.ItemID = row.GetUInt("ItemID");
            vo.Wealth = row.GetUInt("Wealth");
            if (!m_Items.ContainsKey(vo.ItemID))
            {
                datas.Add(vo);
                m_Items.Add(vo.ItemID, vo);
            }
        }
    }

    /// <summary>
    /// The item's row, or null when it cannot be donated.
    /// </summary>
    public GuildItemWealthVo GetItem(uint itemId)
    {
        GuildItemWealthVo vo;
        m_Items.TryGetValue(itemId, out vo);
        return vo;
    }
}

/// <summary>
/// One donatable item of GuildItemWealthTable.
/// </summary>
public class GuildItemWealthVo
{
    public uint ItemID;
    /// <summary>
    /// The guild wealth one of the item gives.
    /// </summary>
    public uint Wealth;
}
