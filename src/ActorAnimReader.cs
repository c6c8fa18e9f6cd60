using System;
using System.Collections.Generic;

/// <summary>
/// The body animations of female characters by id, from Resources/Table/ActorAnimReader.txt (columns id, name, preload): name is
/// the animation clip's name.
/// </summary>
public class ActorAnimReader : Singleton<ActorAnimReader>
{
    public const string TableName = "ActorAnimReader";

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
        /// <summary>
        /// True when the animation is loaded with the game rather than on first use.
        /// </summary>
        public bool preload;
    }

    /// <summary>
    /// The rows, in file order.
    /// </summary>
    public readonly Dictionary<TKey, TInfo> datas = new Dictionary<TKey, TInfo>();

    /// <summary>
    /// Raised after the table has been read again by Reload.
    /// </summary>
    public event Action OnChanged;

    public ActorAnimReader()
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
            info.preload = row.GetBool("preload");
            datas[new TKey(row.GetInt("id"))] = info;
        }
    }
}
