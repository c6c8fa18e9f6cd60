using UnityEngine;

/// <summary>
/// Shows one item on a cell of the reward and draw panels: its icon ("icon", a texture), rarity
/// frame ("rarity"), name ("name") and quantity ("num"); holding the icon shows the item's tips.
/// A chip shows the item it makes, with the chip word after the name.
/// </summary>
public static class RewardItemCell
{
    public static void Show(GameObject cell, uint itemId, uint quantity)
    {
        Show(cell, itemId);
        SetLabel(cell, "num", "x" + Quantity(Singleton<ItemReader>.instance.GetItem(itemId), quantity));
    }

    /// <summary>
    /// The item alone, without a quantity.
    /// </summary>
    public static void Show(GameObject cell, uint itemId)
    {
        ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);

        Transform icon = cell.transform.Find("icon");
        if (icon != null)
        {
            UISetUITexturePath.Get(icon.gameObject).SetPath(IconPath(item));
            ItemTipsBridge.Get(icon.gameObject);
            UserData.Get(icon.gameObject).obj = itemId;
        }
        SetSprite(cell, "rarity", RaritySprite(itemId));
        SetLabel(cell, "name", Name(item));
    }

    /// <summary>
    /// The icon's texture path: players' items under Icon/player, props and games under
    /// Icon/props; empty for an unknown item.
    /// </summary>
    public static string IconPath(ItemData item)
    {
        if (item == null)
        {
            return string.Empty;
        }
        if (item.isChip)
        {
            return item.Option.Length > 0 ? IconPath(Singleton<ItemReader>.instance.GetItem(item.Option[0])) : string.Empty;
        }
        if (item.isPlayerType)
        {
            return "Icon/player/" + item.Icon;
        }
        if (item.isProps || item.isGames)
        {
            return "Icon/props/" + item.Icon;
        }
        return string.Empty;
    }

    /// <summary>
    /// "rarity1" to "rarity5" by the item's rarity (a chip's by the item it makes), "rarity0" for
    /// an item without attributes.
    /// </summary>
    public static string RaritySprite(uint itemId)
    {
        ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
        if (item != null && item.isChip)
        {
            return RaritySprite(Singleton<ItemReader>.instance.GetChipToItem(itemId));
        }
        ItemAttributeReader.TInfo attr = Singleton<ItemAttributeReader>.instance.GetItem(new ItemAttributeReader.TKey((int)itemId));
        if (item == null || attr == null)
        {
            return "rarity0";
        }
        return "rarity" + Mathf.Max(attr.rarity, 1);
    }

    public static string Name(ItemData item)
    {
        if (item == null)
        {
            return string.Empty;
        }
        if (item.isChip)
        {
            ItemData made = Singleton<ItemReader>.instance.GetItem(Singleton<ItemReader>.instance.GetChipToItem(item.Id));
            return made != null ? made.Name + " " + Singleton<StringTableReader>.instance.GetItem("clip") : string.Empty;
        }
        return item.Name;
    }

    /// <summary>
    /// A count, or for an item kept for a time its duration ("card_y_1", for ever, at the largest
    /// value).
    /// </summary>
    public static string Quantity(ItemData item, uint quantity)
    {
        if (item != null && item.useMeans == GoodsUseMeans.EnmUseMeans_Time)
        {
            return quantity == int.MaxValue ? Singleton<StringTableReader>.instance.GetItem("card_y_1") : DateTimeUtils.TimeFormat3((int)quantity);
        }
        return quantity.ToString();
    }

    static void SetLabel(GameObject cell, string path, string text)
    {
        Transform t = cell.transform.Find(path);
        if (t != null)
        {
            t.GetComponent<UILabel>().text = text;
        }
    }

    static void SetSprite(GameObject cell, string path, string sprite)
    {
        Transform t = cell.transform.Find(path);
        if (t != null)
        {
            t.GetComponent<UISprite>().spriteName = sprite;
        }
    }
}
