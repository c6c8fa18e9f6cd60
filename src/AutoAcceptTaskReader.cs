using System.Collections.Generic;

/// <summary>
/// The mission levels that are taken up by themselves once their previous level is done, from
/// Resources/Table/AutoAcceptTaskReader.txt (columns id, call), in file order.
/// </summary>
public class AutoAcceptTaskReader : Singleton<AutoAcceptTaskReader>
{
    public const string TableName = "AutoAcceptTaskReader";

    public class TInfo
    {
        public int id;
        /// <summary>
        /// How the level is taken up: 0 it starts at once, 1 a guide leads to its challenge,
        /// 2 it leads to the ten-draw guide once done.
        /// </summary>
        public int call;
    }

    /// <summary>
    /// The rows by level id, in file order.
    /// </summary>
    public readonly Dictionary<int, TInfo> datas = new Dictionary<int, TInfo>();

    public AutoAcceptTaskReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.id = row.GetInt("id");
            info.call = row.GetInt("call");
            datas[info.id] = info;
        }
    }

    /// <summary>
    /// The level's row, or null when it is not auto-accepted.
    /// </summary>
    public TInfo GetItem(int id)
    {
        TInfo info;
        datas.TryGetValue(id, out info);
        return info;
    }
}
