using System.Collections.Generic;

/// <summary>
/// The quest chain tasks, from Resources/Table/ChainTaskReader.txt (columns id, CondDesc).
/// </summary>
public class ChainTaskReader : Singleton<ChainTaskReader>
{
    public const string TableName = "ChainTaskReader";

    public class TInfo
    {
        public int id;
        /// <summary>
        /// The task's condition, shown as the outfit hint while dressing up for it.
        /// </summary>
        public string CondDesc;
    }

    readonly Dictionary<int, TInfo> m_Datas = new Dictionary<int, TInfo>();

    public ChainTaskReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.id = row.GetInt("id");
            info.CondDesc = row.GetString("CondDesc");
            m_Datas[info.id] = info;
        }
    }

    /// <summary>
    /// The task, or null when the table lacks it.
    /// </summary>
    public TInfo GetItem(int id)
    {
        TInfo info;
        m_Datas.TryGetValue(id, out info);
        return info;
    }
}
