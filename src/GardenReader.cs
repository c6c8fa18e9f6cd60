using System;
using System.Collections.Generic;

/// <summary>
/// The garden's data, from Resources/Table/GardenReader.txt: each row is one entry of the kind its
/// Kind column names. "Seed" (id, grow_time1, grow_time2, drop): a seed item, its growth times in
/// seconds and what it yields; "Card" (cardid, time): a speed-up card item and the seconds it
/// takes off; "Pot" (id, viplevel, cost): buying pot number id (from 1), the VIP level it needs and
/// its price. drop and cost are written "item-quantity|item-quantity".
/// </summary>
public class GardenReader : Singleton<GardenReader>
{
    public const string TableName = "GardenReader";

    public struct TKey
    {
        /// <summary>
        /// The seed's item id.
        /// </summary>
        public uint id;

        public TKey(uint id)
        {
            this.id = id;
        }
    }

    /// <summary>
    /// A seed. Its growth (stage 1) starts grow_time2 seconds before the pot's ripe time, stage 2
    /// begins grow_time1 seconds after that, and at the ripe time it is ripe (stage 3).
    /// </summary>
    public class TInfo
    {
        public int grow_time1;
        public int grow_time2;
        public List<FlowerDrop> drop;
    }

    /// <summary>
    /// A speed-up card.
    /// </summary>
    public class Card
    {
        public uint cardid;
        /// <summary>
        /// The seconds the card takes off a pot's growth.
        /// </summary>
        public int time;
    }

    /// <summary>
    /// The price of one more pot.
    /// </summary>
    public class PotCost
    {
        public int viplevel;
        public List<FlowerDrop> cost;
    }

    /// <summary>
    /// The seeds, in file order.
    /// </summary>
    public readonly Dictionary<TKey, TInfo> datas = new Dictionary<TKey, TInfo>();

    /// <summary>
    /// The speed-up cards by card id, in file order.
    /// </summary>
    public readonly Dictionary<uint, Card> cards = new Dictionary<uint, Card>();

    readonly Dictionary<uint, PotCost> m_Pots = new Dictionary<uint, PotCost>();

    public GardenReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            switch (row.GetString("Kind").Trim())
            {
                case "Seed":
                    TInfo seed = new TInfo();
                    seed.grow_time1 = row.GetInt("grow_time1");
                    seed.grow_time2 = row.GetInt("grow_time2");
                    seed.drop = ParseItems(row.GetString("drop"));
                    datas[new TKey(row.GetUInt("id"))] = seed;
                    break;
                case "Card":
                    Card card = new Card();
                    card.cardid = row.GetUInt("cardid");
                    card.time = row.GetInt("time");
                    cards[card.cardid] = card;
                    break;
                case "Pot":
                    PotCost pot = new PotCost();
                    pot.viplevel = row.GetInt("viplevel");
                    pot.cost = ParseItems(row.GetString("cost"));
                    m_Pots[row.GetUInt("id")] = pot;
                    break;
            }
        }
    }

    /// <summary>
    /// The seed, or null when the item is not a seed.
    /// </summary>
    public TInfo GetItem(TKey key)
    {
        TInfo info;
        datas.TryGetValue(key, out info);
        return info;
    }

    /// <summary>
    /// The price of pot number potId (from 1), or null when no more pots can be bought.
    /// </summary>
    public PotCost GetItem(uint potId)
    {
        PotCost pot;
        m_Pots.TryGetValue(potId, out pot);
        return pot;
    }

    /// <summary>
    /// The speed-up card, or null when the item is not one.
    /// </summary>
    public Card GetCard(uint cardId)
    {
        Card card;
        cards.TryGetValue(cardId, out card);
        return card;
    }

    static List<FlowerDrop> ParseItems(string cell)
    {
        List<FlowerDrop> items = new List<FlowerDrop>();
        foreach (string entry in cell.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = entry.Split('-');
            FlowerDrop item = new FlowerDrop();
            if (!int.TryParse(parts[0].Trim(), out item.item))
            {
                continue;
            }
            item.quantity = 1;
            if (parts.Length > 1)
            {
                int.TryParse(parts[1].Trim(), out item.quantity);
            }
            items.Add(item);
        }
        return items;
    }
}

/// <summary>
/// An item and its quantity in GardenReader: what a seed yields, or part of a pot's price.
/// </summary>
public class FlowerDrop
{
    public int item;
    public int quantity;
}
