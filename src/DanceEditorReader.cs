using System;
using System.Collections.Generic;

/// <summary>
/// The dance moves by id, from Resources/Table/DanceEditorReader.txt (columns id, name): name is
/// the animation clip's name.
/// </summary>
public class DanceEditorReader : Singleton<DanceEditorReader>
{
    public const string TableName = "DanceEditorReader";

    public struct TKey
    {
        public int id;

        public TKey(int id)
        {
            this.id = id;
        }
    }

    public class TInfo
    {
        public string name;
    }

    /// <summary>
    /// The rows, in file order.
    /// </summary>
    public readonly Dictionary<TKey, TInfo> datas = new Dictionary<TKey, TInfo>();

    /// <summary>
    /// Raised after the table has been read again by Reload.
    /// </summary>
    public event Action OnChanged;

    public DanceEditorReader()
    {
        Read();
    }

    /// <summary>
    /// Reads the table again and tells the OnChanged listeners.
    /// </summary>
    public void Reload()
    {
        Read();
        if (OnChanged != null)
        {
            OnChanged();
        }
    }

    void Read()
    {
        datas.Clear();
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.name = row.GetString("name");
            datas[new TKey(row.GetInt("id"))] = info;
        }
    }
}
