/// <summary>
/// The columns the guild's member lists sort by: name, level, post, this week's, current and total
/// contribution, time in the guild and last time online.
/// </summary>
public enum MemberSortType
{
    Name = 0,
    Level = 1,
    Profession = 2,
    Week = 3,
    Now = 4,
    History = 5,
    Time = 6,
    OffLine = 7,
}
