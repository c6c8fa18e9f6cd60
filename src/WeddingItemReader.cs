using System;
using System.Collections.Generic;

/// <summary>
/// The items a wedding is made of (stage, ring, outfit), from
/// Resources/Table/WeddingItemReader.txt (columns kind, step, type, itemId, assetName,
/// stagePath): kind is a WeddingKind name or value, step the creation step the item is chosen in
/// (1 stage, 2 ring, 3 outfit).
/// </summary>
public class WeddingItemReader : Singleton<WeddingItemReader>
{
    public const string TableName = "WeddingItemReader";

    /// <summary>
    /// The kind of wedding an item belongs to.
    /// </summary>
    public enum WeddingKind
    {
        L05 = 5,
    }

    public struct TKey
    {
        public WeddingKind kind;
        /// <summary>
        /// The creation step: 1 stage, 2 ring, 3 outfit.
        /// </summary>
        public int step;
        /// <summary>
        /// The item's type, which picks its background (Icon/wedding/item_bg + type).
        /// </summary>
        public int type;
    }

    public class TInfo
    {
        public TKey key;
        public uint itemId;
        /// <summary>
        /// For a stage, the name of its wedding cutscene asset (e.g. "cg_l").
        /// </summary>
        public string assetName;
        /// <summary>
        /// The picture shown for the item.
        /// </summary>
        public string stagePath;
    }

    readonly List<TInfo> m_Datas = new List<TInfo>();
    readonly Dictionary<uint, TInfo> m_Items = new Dictionary<uint, TInfo>();

    public WeddingItemReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            Enum.TryParse(row.GetString("kind").Trim(), true, out info.key.kind);
            info.key.step = row.GetInt("step");
            info.key.type = row.GetInt("type");
            info.itemId = row.GetUInt("itemId");
            info.assetName = row.GetString("assetName");
            info.stagePath = row.GetString("stagePath");
            m_Datas.Add(info);
            m_Items[info.itemId] = info;
        }
    }

    /// <summary>
    /// The items of the kind chosen in the step, in file order; empty when there are none.
    /// </summary>
    public TInfo[] GetItems(WeddingKind kind, int step)
    {
        return m_Datas.FindAll(info => info.key.kind == kind && info.key.step == step).ToArray();
    }

    /// <summary>
    /// The item's row, or null when it is not a wedding item.
    /// </summary>
    public TInfo GetItem(uint itemId)
    {
        TInfo info;
        m_Items.TryGetValue(itemId, out info);
        return info;
    }

    /// <summary>
    /// The picture of the wedding item (for a stage, its scene), or empty when it is not a
    /// wedding item.
    /// </summary>
    public string GetStagePath(uint itemId)
    {
        TInfo info = GetItem(itemId);
        return info != null ? info.stagePath : string.Empty;
    }
}
