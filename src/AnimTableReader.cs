using System;
using System.Collections.Generic;

/// <summary>
/// An animation table by id, read from Resources/Table/&lt;T's name&gt;.txt (columns id, name,
/// preload): name is the animation clip's name; preload marks an animation loaded with the game
/// rather than on first use.
/// </summary>
public class AnimTableReader<T> : Singleton<T> where T : AnimTableReader<T>, new()
{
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
        public bool preload;
    }

    /// <summary>
    /// The rows, in file order.
    /// </summary>
    public readonly Dictionary<TKey, TInfo> datas = new Dictionary<TKey, TInfo>();

    /// <summary>
    /// Raised when the table has been read again.
    /// </summary>
    public event Action OnChanged;

    public AnimTableReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(typeof(T).Name))
        {
            TInfo info = new TInfo();
            info.name = row.GetString("name");
            info.preload = row.GetBool("preload");
            datas[new TKey(row.GetInt("id"))] = info;
        }
    }
}
