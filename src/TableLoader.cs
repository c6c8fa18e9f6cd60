using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Reads a data table from Resources/Table/&lt;name&gt;.txt: tab-separated, the first line the column
/// names, then one row a line. Every table reader loads its file through here.
/// </summary>
public static class TableLoader
{
    public const string TableFolder = "Table/";

    /// <summary>
    /// The rows of the table, in file order; empty (with an error logged) when the file is missing.
    /// Blank lines are skipped; a row shorter than the header leaves the missing cells empty.
    /// </summary>
    public static List<Row> Load(string name)
    {
        List<Row> rows = new List<Row>();
        TextAsset asset = Resources.Load<TextAsset>(TableFolder + name);
        if (asset == null)
        {
            sdolib.DebugerLog.LogError("Table not found: " + TableFolder + name);
            return rows;
        }

        string[] lines = asset.text.Split('\n');
        Dictionary<string, int> columns = null;
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            if (columns == null)
            {
                columns = new Dictionary<string, int>();
                string[] names = line.TrimStart('\uFEFF').Split('\t');
                for (int c = 0; c < names.Length; c++)
                {
                    string column = names[c].Trim();
                    if (column.Length > 0 && !columns.ContainsKey(column))
                    {
                        columns.Add(column, c);
                    }
                }
                continue;
            }
            if (line.Trim().Length == 0)
            {
                continue;
            }
            rows.Add(new Row(columns, line.Split('\t')));
        }
        return rows;
    }

    /// <summary>
    /// One line of a table, read by column name. A missing column or empty cell reads as "" or 0.
    /// </summary>
    public class Row
    {
        readonly Dictionary<string, int> m_Columns;
        readonly string[] m_Cells;

        public Row(Dictionary<string, int> columns, string[] cells)
        {
            m_Columns = columns;
            m_Cells = cells;
        }

        public bool HasColumn(string column)
        {
            return m_Columns.ContainsKey(column);
        }

        public string this[string column]
        {
            get { return GetString(column); }
        }

        public string GetString(string column)
        {
            int index;
            if (!m_Columns.TryGetValue(column, out index) || index >= m_Cells.Length)
            {
                return string.Empty;
            }
            return m_Cells[index];
        }

        public int GetInt(string column)
        {
            int value;
            int.TryParse(GetString(column).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public uint GetUInt(string column)
        {
            uint value;
            uint.TryParse(GetString(column).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public long GetLong(string column)
        {
            long value;
            long.TryParse(GetString(column).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
            return value;
        }

        public float GetFloat(string column)
        {
            float value;
            float.TryParse(GetString(column).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
            return value;
        }

        /// <summary>
        /// "1" or "true" (any case) read as true; anything else as false.
        /// </summary>
        public bool GetBool(string column)
        {
            string text = GetString(column).Trim();
            return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
