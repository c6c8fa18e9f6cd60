using System.Collections.Generic;

/// <summary>
/// The style of the cloth and beauty items and how they are rented, from
/// Resources/Table/ItemStyleReader.txt (columns itemId, styles, labels, rentOpen, rentLevel,
/// rentCount, rentItem, gcoin, score, money). styles and labels are numbers separated by ','.
/// </summary>
public class ItemStyleReader : Singleton<ItemStyleReader>
{
    public const string TableName = "ItemStyleReader";

    public class TKey
    {
        public readonly uint itemId;

        public TKey(uint itemId)
        {
            this.itemId = itemId;
        }
    }

    public class TInfo
    {
        /// <summary>
        /// The three style axes: formal (+) or relaxed (-), mature (+) or youthful (-), ancient (+)
        /// or fashionable (-); the size is the strength, up to 150.
        /// </summary>
        public List<int> styles = new List<int>();
        /// <summary>
        /// StyleLabelReader ids; 0 is no label.
        /// </summary>
        public List<int> labels = new List<int>();
        /// <summary>
        /// 0 when the item cannot be rented.
        /// </summary>
        public int rentOpen;
        /// <summary>
        /// Role level needed to rent, 0 for none.
        /// </summary>
        public int rentLevel;
        /// <summary>
        /// Number of collected items needed to rent, 0 for none.
        /// </summary>
        public int rentCount;
        /// <summary>
        /// Item that must be owned to rent, 0 for none.
        /// </summary>
        public int rentItem;
        /// <summary>
        /// Rent price in game coin, score and money; 0 where it is not paid in that currency.
        /// </summary>
        public int gcoin;
        public int score;
        public int money;
    }

    readonly Dictionary<uint, TInfo> m_Items = new Dictionary<uint, TInfo>();

    public ItemStyleReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TInfo info = new TInfo();
            info.styles = ParseNumbers(row.GetString("styles"));
            info.labels = ParseNumbers(row.GetString("labels"));
            info.rentOpen = row.GetInt("rentOpen");
            info.rentLevel = row.GetInt("rentLevel");
            info.rentCount = row.GetInt("rentCount");
            info.rentItem = row.GetInt("rentItem");
            info.gcoin = row.GetInt("gcoin");
            info.score = row.GetInt("score");
            info.money = row.GetInt("money");
            m_Items[row.GetUInt("itemId")] = info;
        }
    }

    /// <summary>
    /// The item's style, or null when the item has none.
    /// </summary>
    public TInfo GetItem(TKey key)
    {
        TInfo info;
        m_Items.TryGetValue(key.itemId, out info);
        return info;
    }

    static List<int> ParseNumbers(string cell)
    {
        List<int> numbers = new List<int>();
        foreach (string part in cell.Split(','))
        {
            int number;
            if (int.TryParse(part.Trim(), out number))
            {
                numbers.Add(number);
            }
        }
        return numbers;
    }
}
