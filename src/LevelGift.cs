using System;
using SDO;

/// <summary>
/// The level gift page: one row of prizes for each role level reached; a reached tier is claimed, a
/// tier to share is shared.
/// </summary>
public class LevelGift : ActGiftPage
{
    /// <summary>
    /// A reached tier's claim, by activity entry id.
    /// </summary>
    public static event Action<int> Action_Reveive;
    /// <summary>
    /// A tier that asks something of the player first (a share): its id and the hint of what to do.
    /// </summary>
    public static event Action<int, string> Action_TODO;

    protected override Action<int> Reveive { get { return Action_Reveive; } }

    protected override void OnUnclaimableRowClick(ActivityInfo info)
    {
        if (info.State == ActivityState.ActivityState_Share)
        {
            ActVo vo = Singleton<ActConfigTable>.instance.GetItem((uint)info.ID);
            if (Action_TODO != null)
            {
                Action_TODO(info.ID, vo != null ? vo.OptionDesc : string.Empty);
            }
        }
    }
}
