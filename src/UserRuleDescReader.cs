using System.Collections.Generic;

/// <summary>
/// The pages of the user agreement, from Resources/Table/UserRuleDescReader.txt: one row a line
/// (columns page, desc, iSpaceY, color, iFontSize, align, the line columns read as in
/// RuleDescReader); the rows of one page, in file order, make the page, and pages come in the
/// order they first appear.
/// </summary>
public class UserRuleDescReader : Singleton<UserRuleDescReader>
{
    public const string TableName = "UserRuleDescReader";

    /// <summary>
    /// One line of a page.
    /// </summary>
    public class TInfo : RuleDescReader.TInfo
    {
    }

    /// <summary>
    /// The pages, each a list of lines.
    /// </summary>
    public readonly List<List<TInfo>> datas = new List<List<TInfo>>();

    public UserRuleDescReader()
    {
        Dictionary<int, List<TInfo>> pages = new Dictionary<int, List<TInfo>>();
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            int page = row.GetInt("page");
            List<TInfo> lines;
            if (!pages.TryGetValue(page, out lines))
            {
                lines = new List<TInfo>();
                pages.Add(page, lines);
                datas.Add(lines);
            }
            TInfo info = new TInfo();
            RuleDescReader.ReadLine(row, info);
            lines.Add(info);
        }
    }
}
