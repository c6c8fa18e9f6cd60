using System.Collections.Generic;

/// <summary>
/// The items that put a handy sprite (a prop held in the hand) on the avatar, by item id, from
/// Resources/Table/SpriteHandyReader.txt (column itemId). Only one of them is worn at a time.
/// </summary>
public class SpriteHandyReader : Singleton<SpriteHandyReader>
{
    public const string TableName = "SpriteHandyReader";

    public class TInfo
    {
        public int itemId;
    }

    readonly Dictionary<int, TInfo> m_Items = new Dictionary<int, TInfo>();

    public SpriteHandyReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.itemId = row.GetInt("itemId");
            m_Items[info.itemId] = info;
        }
    }

    /// <summary>
    /// The item's row, or null when the item has no handy sprite.
    /// </summary>
    public TInfo GetItem(int itemId)
    {
        TInfo info;
        return m_Items.TryGetValue(itemId, out info) ? info : null;
    }
}
