using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The guild member tasks, from Resources/Table/GuildTaskTable.txt (columns ID, Name, color,
/// OptionDesc, Desc, tip, Type, SubType, useMoney, Prize). color is the name's outline colour
/// written as hex "RRGGBBAA"; Prize is written "itemID-quantity|itemID-quantity".
/// </summary>
public class GuildTaskTable : Singleton<GuildTaskTable>
{
    public const string TableName = "GuildTaskTable";

    readonly Dictionary<uint, GuildTaskVo> m_Datas = new Dictionary<uint, GuildTaskVo>();

    public GuildTaskTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            GuildTaskVo vo = new GuildTaskVo();
            vo.ID = row.GetUInt("ID");
            vo.Name = row.GetString("Name");
            uint.TryParse(row.GetString("color").Trim().TrimStart('#'), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out vo.color);
            vo.OptionDesc = row.GetString("OptionDesc");
            vo.Desc = row.GetString("Desc");
            vo.tip = row.GetString("tip");
            vo.Type = row.GetInt("Type");
            vo.SubType = row.GetInt("SubType");
            vo.useMoney = row.GetUInt("useMoney");
            vo.Prize = row.GetString("Prize");
            m_Datas[vo.ID] = vo;
        }
    }

    /// <summary>
    /// The task, or null when the table lacks it.
    /// </summary>
    public GuildTaskVo GetItem(uint id)
    {
        GuildTaskVo vo;
        m_Datas.TryGetValue(id, out vo);
        return vo;
    }
}

/// <summary>
/// One guild task of GuildTaskTable.
/// </summary>
public class GuildTaskVo
{
    public uint ID;
    public string Name;
    /// <summary>
    /// The outline colour of the name, as 0xRRGGBBAA.
    /// </summary>
    public uint color;
    /// <summary>
    /// The text shown for a task not yet accepted.
    /// </summary>
    public string OptionDesc;
    /// <summary>
    /// The task's text; for Type 3 it holds "musicName" and "musicPlayMode", filled from the
    /// guild's theme song.
    /// </summary>
    public string Desc;
    /// <summary>
    /// The help tooltip.
    /// </summary>
    public string tip;
    /// <summary>
    /// 3 a theme song task, 4 a task that cannot be gone to.
    /// </summary>
    public int Type;
    /// <summary>
    /// For Type 3, the index of the theme song.
    /// </summary>
    public int SubType;
    /// <summary>
    /// The diamonds to finish the task at once.
    /// </summary>
    public uint useMoney;
    /// <summary>
    /// The prize, "itemID-quantity|itemID-quantity".
    /// </summary>
    public string Prize;
}
