using System.Collections.Generic;

/// <summary>
/// The action cards, by item id, from Resources/Table/ActionCardReader.txt (columns itemId,
/// userGender, targetGender, effectId). The genders are GenderPolicy values; a targetGender of 0
/// means the card has no target.
/// </summary>
public class ActionCardReader : Singleton<ActionCardReader>
{
    public const string TableName = "ActionCardReader";

    /// <summary>
    /// The effect id given for a card the table lacks (the same as EffectManager.InvalidId).
    /// </summary>
    const int NoEffect = -1;

    public class TInfo
    {
        public int itemId;
        public uint userGender;
        public uint targetGender;
        public int effectId;
    }

    readonly Dictionary<int, TInfo> m_Items = new Dictionary<int, TInfo>();

    public ActionCardReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.itemId = row.GetInt("itemId");
            info.userGender = row.GetUInt("userGender");
            info.targetGender = row.GetUInt("targetGender");
            info.effectId = row.GetInt("effectId");
            m_Items[info.itemId] = info;
        }
    }

    /// <summary>
    /// The card, or null when the item is not an action card.
    /// </summary>
    public TInfo GetItem(int itemId)
    {
        TInfo info;
        return m_Items.TryGetValue(itemId, out info) ? info : null;
    }

    /// <summary>
    /// The effect the card plays, or -1 for an item that is not an action card.
    /// </summary>
    public int GetItemEffectId(int itemId)
    {
        TInfo info = GetItem(itemId);
        return info != null ? info.effectId : NoEffect;
    }
}
