using System;
using System.Collections.Generic;

/// <summary>
/// The grades of the PK contest with their points and awards, from
/// Resources/Table/FeteInfoReader.txt: one row a grade (columns key, point, onceAward,
/// seasonAward, title). Award lists are written "itemId-quantity|itemId-quantity".
/// </summary>
public class FeteInfoReader : Singleton<FeteInfoReader>
{
    public const string TableName = "FeteInfoReader";

    /// <summary>
    /// One item of an award list.
    /// </summary>
    public class AwardItem
    {
        public int itemId;
        public int quantity;
    }

    /// <summary>
    /// What a grade awards.
    /// </summary>
    public class TAwardInfo
    {
        /// <summary>
        /// The grade.
        /// </summary>
        public int key;
        /// <summary>
        /// Awarded once on reaching the grade.
        /// </summary>
        public List<AwardItem> onceAward;
        /// <summary>
        /// Awarded at the end of each season spent in the grade.
        /// </summary>
        public List<AwardItem> seasonAward;
        /// <summary>
        /// The title the grade gives.
        /// </summary>
        public string title;
    }

    /// <summary>
    /// What a grade needs.
    /// </summary>
    public class TGradeInfo
    {
        public int key;
        /// <summary>
        /// The points the grade needs.
        /// </summary>
        public int point;
    }

    /// <summary>
    /// The award rows by grade, in file order.
    /// </summary>
    public readonly Dictionary<int, TAwardInfo> awardDatas = new Dictionary<int, TAwardInfo>();

    readonly Dictionary<int, TGradeInfo> m_GradeDatas = new Dictionary<int, TGradeInfo>();

    public FeteInfoReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            TAwardInfo award = new TAwardInfo();
            award.key = row.GetInt("key");
            award.onceAward = ParseAwards(row.GetString("onceAward"));
            award.seasonAward = ParseAwards(row.GetString("seasonAward"));
            award.title = row.GetString("title");
            awardDatas[award.key] = award;

            TGradeInfo grade = new TGradeInfo();
            grade.key = award.key;
            grade.point = row.GetInt("point");
            m_GradeDatas[grade.key] = grade;
        }
    }

    /// <summary>
    /// The grade, or null when the table lacks it.
    /// </summary>
    public TGradeInfo GetGradeItem(int key)
    {
        TGradeInfo info;
        m_GradeDatas.TryGetValue(key, out info);
        return info;
    }

    static List<AwardItem> ParseAwards(string cell)
    {
        List<AwardItem> items = new List<AwardItem>();
        foreach (string entry in cell.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
        {
            string[] parts = entry.Split('-');
            AwardItem item = new AwardItem();
            if (!int.TryParse(parts[0].Trim(), out item.itemId))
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
