using System.Collections.Generic;

/// <summary>
/// One goods of the store (see GoodsReader): the item sold, its prices and how the store shows it.
/// </summary>
public class GoodsData
{
    /// <summary>
    /// The item id, which is also the goods id.
    /// </summary>
    public uint ID;
    /// <summary>
    /// The item sold, or null when the item table lacks it.
    /// </summary>
    public ItemData item;
    /// <summary>
    /// The first listed price; a price of 0 when the goods lists none.
    /// </summary>
    public PriceVO defaultPrice;
    /// <summary>
    /// Paid in money (part of which may be bind money, see StoreProxy.GetMoneyGoodsRate).
    /// </summary>
    public bool isMoney;
    /// <summary>
    /// Paid in game coin.
    /// </summary>
    public bool isGameCoin;
    public bool isNew;
    /// <summary>
    /// Kept out of buying and of the search.
    /// </summary>
    public bool isNoShowBuy;
    /// <summary>
    /// Not sold: the item is gained some other way.
    /// </summary>
    public bool isOutOfSale;
    /// <summary>
    /// Server time (seconds) the goods went on sale.
    /// </summary>
    public uint OnSaleTime;
    /// <summary>
    /// Store order: higher first.
    /// </summary>
    public int Sort;

    readonly List<PriceVO> m_Prices = new List<PriceVO>();

    /// <summary>
    /// Reads one row of the goods table. prices is "quantity:money:gCoin" entries separated by ','.
    /// </summary>
    public GoodsData(TableLoader.Row row)
    {
        ID = row.GetUInt("ID");
        item = Singleton<ItemReader>.instance.GetItem(ID);
        isMoney = row.GetBool("isMoney");
        isGameCoin = row.GetBool("isGameCoin");
        isNew = row.GetBool("isNew");
        isNoShowBuy = row.GetBool("isNoShowBuy");
        isOutOfSale = row.GetBool("isOutOfSale");
        OnSaleTime = row.GetUInt("OnSaleTime");
        Sort = row.GetInt("Sort");
        foreach (string entry in row.GetString("prices").Split(','))
        {
            string[] cells = entry.Split(':');
            uint quantity;
            if (cells.Length != 3 || !uint.TryParse(cells[0].Trim(), out quantity))
            {
                continue;
            }
            PriceVO price = new PriceVO();
            price.quantity = quantity;
            int.TryParse(cells[1].Trim(), out price.money);
            int.TryParse(cells[2].Trim(), out price.gCoin);
            m_Prices.Add(price);
        }
        defaultPrice = m_Prices.Count > 0 ? m_Prices[0] : new PriceVO();
    }

    /// <summary>
    /// The price of buying this quantity: the listed price of exactly that quantity; for an item
    /// that is not timed, otherwise the price of one times the quantity. Null when there is none.
    /// </summary>
    public PriceVO getPriceByQuantity(uint quantity)
    {
        PriceVO one = null;
        foreach (PriceVO price in m_Prices)
        {
            if (price.quantity == quantity)
            {
                return price;
            }
            if (price.quantity == 1)
            {
                one = price;
            }
        }
        if (one == null || quantity == 0 || (item != null && item.useMeans == GoodsUseMeans.EnmUseMeans_Time))
        {
            return null;
        }
        PriceVO total = new PriceVO();
        total.quantity = quantity;
        total.money = one.money * (int)quantity;
        total.gCoin = one.gCoin * (int)quantity;
        return total;
    }

    /// <summary>
    /// The default price in the goods' own currency: game coin for game-coin goods, else money.
    /// </summary>
    public int getDefaultPriceNum()
    {
        return isGameCoin && !isMoney ? defaultPrice.gCoin : defaultPrice.money;
    }

    /// <summary>
    /// True when the goods is on sale, offered for buying and has a price.
    /// </summary>
    public bool CanBuy()
    {
        return !isOutOfSale && !isNoShowBuy && m_Prices.Count > 0;
    }
}
