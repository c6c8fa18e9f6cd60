/// <summary>
/// The outfit advice shown after a failed mission level. The callers use only its row type for
/// the recommended items; no caller reads rows from it, so it loads no table.
/// </summary>
public class FailGuideReader : Singleton<FailGuideReader>
{
    /// <summary>
    /// One recommended item to wear.
    /// </summary>
    public class AvatarRecommend
    {
        public int avatarId;
    }
}
