/// <summary>
/// The guide that shows how to level up an avatar. It begins when the stage ms_Stage is first
/// completed; while it runs the bag lists the item ms_TargetItemId first (0: no item is moved).
/// </summary>
public class AvatarLevelUpGuide
{
    public static int ms_Stage = 3;
    public static uint ms_TargetItemId;
}
