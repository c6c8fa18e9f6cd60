using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rule texts of the game's rule panels, from Resources/Table/RuleDescReader.txt: one row a
/// line (columns key, desc, iSpaceY, color, iFontSize, align); the rows of one key, in file order,
/// make its rule, the first being the title. color is "RRGGBB" (black when empty), align a
/// UIWidget.Pivot name (Left when empty).
/// </summary>
public class RuleDescReader : Singleton<RuleDescReader>
{
    public const string TableName = "RuleDescReader";

    /// <summary>
    /// One line of a rule.
    /// </summary>
    public class TInfo
    {
        /// <summary>
        /// The text; "prefab:Name" in the attribute rule stands for a template prefab instead.
        /// </summary>
        public string desc;
        /// <summary>
        /// The space above the line.
        /// </summary>
        public int iSpaceY;
        public Color color;
        public int iFontSize;
        public UIWidget.Pivot align;
    }

    readonly Dictionary<string, List<TInfo>> m_Datas = new Dictionary<string, List<TInfo>>();

    public RuleDescReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            string key = row.GetString("key");
            List<TInfo> lines;
            if (!m_Datas.TryGetValue(key, out lines))
            {
                lines = new List<TInfo>();
                m_Datas.Add(key, lines);
            }
            TInfo info = new TInfo();
            ReadLine(row, info);
            lines.Add(info);
        }
    }

    /// <summary>
    /// The lines of the rule, or null when the table lacks the key.
    /// </summary>
    public List<TInfo> GetItem(string key)
    {
        List<TInfo> lines = null;
        if (key != null)
        {
            m_Datas.TryGetValue(key, out lines);
        }
        return lines;
    }

    /// <summary>
    /// Fills the line from the line columns (desc, iSpaceY, color, iFontSize, align) of a row.
    /// </summary>
    public static void ReadLine(TableLoader.Row row, TInfo info)
    {
        info.desc = row.GetString("desc").Replace("\\n", "\n");
        info.iSpaceY = row.GetInt("iSpaceY");
        info.color = ParseColor(row.GetString("color"));
        info.iFontSize = row.GetInt("iFontSize");
        info.align = ParseAlign(row.GetString("align"));
    }

    static Color ParseColor(string cell)
    {
        string text = cell.Trim().TrimStart('#');
        return text.Length == 6 ? NGUIText.ParseColor24(text, 0) : Color.black;
    }

    static UIWidget.Pivot ParseAlign(string cell)
    {
        UIWidget.Pivot pivot;
        return Enum.TryParse(cell.Trim(), true, out pivot) ? pivot : UIWidget.Pivot.Left;
    }
}
