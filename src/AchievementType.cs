/// <summary>
/// The achievement categories, by the tag column of AchievementTable: All lists every category,
/// 1 to 5 are the five categories of the achievement panel (tabs btn1 to btn5 of the list panel).
/// </summary>
public enum AchievementType
{
    All = 0,
    Category1 = 1,
    Category2 = 2,
    Category3 = 3,
    Category4 = 4,
    Category5 = 5,
}
