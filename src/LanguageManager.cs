/// <summary>
/// The languages the client is released in.
/// </summary>
public enum LanguageEnum
{
    CN = 0,
    VN = 1,
}

/// <summary>
/// The language of this release and the texts in it, read through the string table.
/// </summary>
public class LanguageManager : Singleton<LanguageManager>
{
    /// <summary>
    /// The language the shipped string table is written in; a few layouts differ by it.
    /// </summary>
    public LanguageEnum Language = LanguageEnum.CN;

    /// <summary>
    /// The text for the key, formatted with the arguments (the key itself when the table lacks it).
    /// </summary>
    public static string Get(string key, params object[] args)
    {
        return Singleton<StringTableReader>.instance.GetItem(key, args);
    }
}
