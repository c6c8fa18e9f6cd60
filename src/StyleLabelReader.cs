using System.Collections.Generic;

/// <summary>
/// The style labels items carry (see ItemStyleReader) and the avatar filter offers, from
/// Resources/Table/StyleLabelReader.txt (columns id, label).
/// </summary>
public class StyleLabelReader : Singleton<StyleLabelReader>
{
    public const string TableName = "StyleLabelReader";

    public class TInfo
    {
        /// <summary>
        /// The label's text.
        /// </summary>
        public string label;
    }

    /// <summary>
    /// Every label by id.
    /// </summary>
    public Dictionary<int, TInfo> datas = new Dictionary<int, TInfo>();

    /// <summary>
    /// The label ids in table order, as the filter lists them.
    /// </summary>
    public List<int> labels = new List<int>();

    public StyleLabelReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            int id = row.GetInt("id");
            if (datas.ContainsKey(id))
            {
                continue;
            }
            TInfo info = new TInfo();
            info.label = row.GetString("label");
            datas.Add(id, info);
            labels.Add(id);
        }
    }

    /// <summary>
    /// The label, or null when the table has no such id.
    /// </summary>
    public TInfo GetItem(int id)
    {
        TInfo info;
        datas.TryGetValue(id, out info);
        return info;
    }
}
