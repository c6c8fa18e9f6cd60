/// <summary>
/// The steps of the guide to making a friend: the friend panel is open (Step_0), the add-friend
/// page has opened (Step_1).
/// </summary>
public enum GuideStep
{
    Step_0 = 0,
    Step_1 = 1,
}
