using System;

/// <summary>
/// The invitation gift page: one row of prizes for each number of friends invited; a reached tier
/// is claimed.
/// </summary>
public class InvGiftPanel : ActGiftPage
{
    /// <summary>
    /// A reached tier's claim, by activity entry id.
    /// </summary>
    public static event Action<int> Action_Reveive;

    protected override Action<int> Reveive { get { return Action_Reveive; } }
}
