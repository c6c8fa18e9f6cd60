/// <summary>
/// Which tips an item shows: the item box (normalView) and the preview of the item worn
/// (avatarView), or both side by side.
/// </summary>
public class TipsConfigView
{
    public bool normalView = true;
    public bool avatarView;
}
