/// <summary>
/// The guide that shows how to make an item from its chips. It begins when the stage ms_Stage is
/// first completed; while it runs the bag's chip tab lists the chip ms_CompositeClip first (0: no
/// chip is moved).
/// </summary>
public class CompositeGuide
{
    public static int ms_Stage = 2;
    public static uint ms_CompositeClip;
}
