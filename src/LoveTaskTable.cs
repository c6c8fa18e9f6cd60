using System.Collections.Generic;

/// <summary>
/// The lover quest tasks, from Resources/Table/LoveTaskTable.txt (columns ID, Desc).
/// </summary>
public class LoveTaskTable : Singleton<LoveTaskTable>
{
    public const string TableName = "LoveTaskTable";

    readonly Dictionary<uint, LoveTaskVo> m_Datas = new Dictionary<uint, LoveTaskVo>();

    public LoveTaskTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            LoveTaskVo vo = new LoveTaskVo();
            vo.ID = row.GetUInt("ID");
            vo.Desc = row.GetString("Desc");
            m_Datas[vo.ID] = vo;
        }
    }

    /// <summary>
    /// The task, or null when the table lacks it.
    /// </summary>
    public LoveTaskVo GetItem(uint id)
    {
        LoveTaskVo vo;
        m_Datas.TryGetValue(id, out vo);
        return vo;
    }
}

/// <summary>
/// One lover quest task of LoveTaskTable.
/// </summary>
public class LoveTaskVo
{
    public uint ID;
    /// <summary>
    /// The task's text, shown as the outfit hint while dressing up for it.
    /// </summary>
    public string Desc;
}
