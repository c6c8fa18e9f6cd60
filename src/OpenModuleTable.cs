using System.Collections.Generic;

/// <summary>
/// A module that opens only when the role meets its condition (see NoticProxy): its id (a
/// LockIndex value), its name, the text shown while it is still locked, the kind of event that
/// opens it ("task", "guild"), the task the role must have finished (0 for none) and the level it
/// must have reached (0 for none).
/// </summary>
public class UnLockListVo
{
    public int Id;
    public string Name;
    public string Desc;
    public string Type;
    public int TaskID;
    public int Level;
}

/// <summary>
/// The modules that unlock, by id, from Resources/Table/OpenModuleTable.txt (columns Id, Name,
/// Desc, Type, TaskID, Level).
/// </summary>
public class OpenModuleTable : Singleton<OpenModuleTable>
{
    public const string TableName = "OpenModuleTable";

    readonly Dictionary<int, UnLockListVo> m_Items = new Dictionary<int, UnLockListVo>();

    public OpenModuleTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            UnLockListVo vo = new UnLockListVo();
            vo.Id = row.GetInt("Id");
            vo.Name = row.GetString("Name");
            vo.Desc = row.GetString("Desc").Replace("\\n", "\n");
            vo.Type = row.GetString("Type").Trim();
            vo.TaskID = row.GetInt("TaskID");
            vo.Level = row.GetInt("Level");
            m_Items[vo.Id] = vo;
        }
    }

    /// <summary>
    /// The module, or null for an id the table lacks.
    /// </summary>
    public UnLockListVo GetItem(int id)
    {
        UnLockListVo vo;
        return m_Items.TryGetValue(id, out vo) ? vo : null;
    }
}
