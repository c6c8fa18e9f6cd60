using System;
using System.Collections.Generic;
using SDO;

/// <summary>
/// The wedding activity's configuration, from Resources/Table/MarryActConfigTable.txt: each row
/// is one entry of the kind its Kind column names, in file order (lists keep that order):
/// "wish" (ID, Times, PrizeList), "refresh" (ID, RefreshTimes, PrizeList), "chest" (ID,
/// PrizeList, oldPrize, newPrize, discount), "special" (ID, PrizeList) and "exchange" (ID, name,
/// ItemToUse, ItemsToGet). Item lists are written "itemId-quantity|itemId-quantity".
/// </summary>
public class MarryActConfigTable : Singleton<MarryActConfigTable>
{
    public const string TableName = "MarryActConfigTable";

    readonly List<wishVo> m_Wishes = new List<wishVo>();
    readonly List<refreshVo> m_Refreshes = new List<refreshVo>();
    readonly Dictionary<uint, chestVo> m_Chests = new Dictionary<uint, chestVo>();
    readonly List<specialsVo> m_Specials = new List<specialsVo>();
    readonly Dictionary<uint, exchangeVo> m_Exchanges = new Dictionary<uint, exchangeVo>();

    public MarryActConfigTable()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            uint id = row.GetUInt("ID");
            switch (row.GetString("Kind").Trim())
            {
                case "wish":
                    wishVo wish = new wishVo();
                    wish.ID = id;
                    wish.Times = row.GetUInt("Times");
                    wish.PrizeList = ParseItems(row.GetString("PrizeList"));
                    m_Wishes.Add(wish);
                    break;
                case "refresh":
                    refreshVo refresh = new refreshVo();
                    refresh.ID = id;
                    refresh.RefreshTimes = row.GetUInt("RefreshTimes");
                    refresh.PrizeList = ParseItems(row.GetString("PrizeList"));
                    m_Refreshes.Add(refresh);
                    break;
                case "chest":
                    chestVo chest = new chestVo();
                    chest.ID = id;
                    chest.PrizeList = ParseItems(row.GetString("PrizeList"));
                    chest.oldPrize = ParseItems(row.GetString("oldPrize"));
                    chest.newPrize = ParseItems(row.GetString("newPrize"));
                    chest.discount = row.GetInt("discount");
                    m_Chests[id] = chest;
                    break;
                case "special":
                    specialsVo special = new specialsVo();
                    special.ID = id;
                    special.PrizeList = ParseItems(row.GetString("PrizeList"));
                    m_Specials.Add(special);
                    break;
                case "exchange":
                    exchangeVo exchange = new exchangeVo();
                    exchange.ID = id;
                    exchange.name = row.GetString("name");
                    exchange.ItemToUse = ParseItems(row.GetString("ItemToUse"));
                    exchange.ItemsToGet = ParseItems(row.GetString("ItemsToGet"));
                    m_Exchanges[id] = exchange;
                    break;
            }
        }
    }

    /// <summary>
    /// The wish milestones, in file order.
    /// </summary>
    public List<wishVo> GetWishVoItem()
    {
        return m_Wishes;
    }

    /// <summary>
    /// The refresh milestones, in file order (rising RefreshTimes).
    /// </summary>
    public List<refreshVo> GetRefreshVoItem()
    {
        return m_Refreshes;
    }

    /// <summary>
    /// The refresh milestone, or null when the table lacks it.
    /// </summary>
    public refreshVo GetRefreshVoItem(int id)
    {
        return m_Refreshes.Find(refresh => refresh.ID == id);
    }

    /// <summary>
    /// The chest, or null when the table lacks it.
    /// </summary>
    public chestVo GetChestVoItem(uint id)
    {
        chestVo chest;
        m_Chests.TryGetValue(id, out chest);
        return chest;
    }

    public List<specialsVo> GetSpecialsVoItem()
    {
        return m_Specials;
    }

    /// <summary>
    /// The exchanges by ID.
    /// </summary>
    public Dictionary<uint, exchangeVo> GetExchangeVoItem()
    {
        return m_Exchanges;
    }

    /// <summary>
    /// The exchange, or null when the table lacks it.
    /// </summary>
    public exchangeVo GetExchangeItem(uint id)
    {
        exchangeVo exchange;
        m_Exchanges.TryGetValue(id, out exchange);
        return exchange;
    }

    static List<ItemBase> ParseItems(string cell)
    {
        List<ItemBase> items = new List<ItemBase>();
        foreach (string entry in cell.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = entry.Split('-');
            ItemBase item = new ItemBase();
            if (!int.TryParse(parts[0].Trim(), out item.nItemID))
            {
                continue;
            }
            item.nQuantity = 1;
            if (parts.Length > 1)
            {
                uint.TryParse(parts[1].Trim(), out item.nQuantity);
            }
            items.Add(item);
        }
        return items;
    }
}

/// <summary>
/// A wish milestone: its prize is claimed once the couple's total wishes reach Times.
/// </summary>
public class wishVo
{
    public uint ID;
    public uint Times;
    public List<ItemBase> PrizeList;
}

/// <summary>
/// A treasure-hunt milestone: its prize is claimed once the refreshes reach RefreshTimes.
/// </summary>
public class refreshVo
{
    public uint ID;
    public uint RefreshTimes;
    public List<ItemBase> PrizeList;
}

/// <summary>
/// A treasure-hunt chest for sale: its content, its old and new price and its discount.
/// </summary>
public class chestVo
{
    public uint ID;
    public List<ItemBase> PrizeList;
    public List<ItemBase> oldPrize;
    public List<ItemBase> newPrize;
    public int discount;
}

/// <summary>
/// A special award.
/// </summary>
public class specialsVo
{
    public uint ID;
    public List<ItemBase> PrizeList;
}

/// <summary>
/// An exchange of the wedding gifts page: ItemToUse is given for ItemsToGet.
/// </summary>
public class exchangeVo
{
    public uint ID;
    public string name;
    public List<ItemBase> ItemToUse;
    public List<ItemBase> ItemsToGet;
}
