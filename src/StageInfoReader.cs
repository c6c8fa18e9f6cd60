using System.Collections.Generic;

/// <summary>
/// The mission stages as the lobby lists them, from Resources/Table/StageInfoReader.txt: one row a
/// stage, in lobby order (columns id, name, openState, needLevel, openCondition).
/// </summary>
public class StageInfoReader : Singleton<StageInfoReader>
{
    public const string TableName = "StageInfoReader";

    public class TInfo
    {
        public int id;
        public string name;
        /// <summary>
        /// 0 closed (not listed), 1 open, 2 shown as not yet open, 3 shown without stars.
        /// </summary>
        public int openState;
        /// <summary>
        /// The role level the stage needs; 0 for none (the previous stage must be passed instead).
        /// </summary>
        public int needLevel;
        /// <summary>
        /// The lock hint shown instead of the default one; empty for the default.
        /// </summary>
        public string openCondition;
    }

    /// <summary>
    /// The stage ids in lobby order.
    /// </summary>
    public readonly List<int> listStageIds = new List<int>();

    readonly Dictionary<int, TInfo> m_Datas = new Dictionary<int, TInfo>();

    public StageInfoReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.id = row.GetInt("id");
            info.name = row.GetString("name");
            info.openState = row.GetInt("openState");
            info.needLevel = row.GetInt("needLevel");
            info.openCondition = row.GetString("openCondition");
            if (!m_Datas.ContainsKey(info.id))
            {
                listStageIds.Add(info.id);
            }
            m_Datas[info.id] = info;
        }
    }

    /// <summary>
    /// The stage, or null when the table lacks it.
    /// </summary>
    public TInfo GetItem(int id)
    {
        TInfo info;
        m_Datas.TryGetValue(id, out info);
        return info;
    }
}
