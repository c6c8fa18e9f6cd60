using System.Collections.Generic;

/// <summary>
/// The texts of the server's error codes, from Resources/Table/ErrorReader.txt (columns Code,
/// Text). A code may be written as the server sends it (unsigned, e.g. 2249195585) or as the
/// int it becomes; both read as the same int.
/// </summary>
public class ErrorReader : Singleton<ErrorReader>
{
    public const string TableName = "ErrorReader";

    /// <summary>
    /// The string table key of the text for a code the table lacks; "{0}" in it is the code.
    /// </summary>
    public const string UnknownErrorKey = "error_code";

    readonly Dictionary<int, string> m_Texts = new Dictionary<int, string>();

    public ErrorReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            if (row.GetString("Code").Trim().Length == 0)
            {
                continue;
            }
            int code = unchecked((int)row.GetLong("Code"));
            m_Texts[code] = row.GetString("Text").Replace("\\n", "\n");
        }
    }

    /// <summary>
    /// The text for the error code. For a code the table lacks it is the string table's
    /// "error_code" text formatted with the code; while the string table lacks that key too, the
    /// key followed by the code.
    /// </summary>
    public static string GetErrorMessage(int errorCode)
    {
        string text;
        if (instance.m_Texts.TryGetValue(errorCode, out text))
        {
            return text;
        }
        return Singleton<StringTableReader>.instance.GetItem(UnknownErrorKey, errorCode);
    }
}
