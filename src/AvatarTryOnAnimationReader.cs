using System.Collections.Generic;

/// <summary>
/// Items that play their own animations when tried on, from
/// Resources/Table/AvatarTryOnAnimationReader.txt (columns itemId, bodyAnimation, faceAnimation:
/// LogicManager.ActionType and FaceActionType values, 0 for none).
/// </summary>
public class AvatarTryOnAnimationReader : Singleton<AvatarTryOnAnimationReader>
{
    public const string TableName = "AvatarTryOnAnimationReader";

    readonly Dictionary<uint, int[]> m_Animations = new Dictionary<uint, int[]>();

    public AvatarTryOnAnimationReader()
    {
        foreach (TableLoader.Row row in TableLoader.Load(TableName))
        {
            m_Animations[row.GetUInt("itemId")] = new int[] { row.GetInt("bodyAnimation"), row.GetInt("faceAnimation") };
        }
    }

    /// <summary>
    /// True when the item has animations of its own.
    /// </summary>
    public bool HasItem(uint itemId)
    {
        return m_Animations.ContainsKey(itemId);
    }

    /// <summary>
    /// Gives the item's body and face animations and true; false, leaving both as they were, when
    /// the item has none of its own.
    /// </summary>
    public bool GetTryOnAnimation(uint itemId, ref int bodyAnimation, ref int faceAnimation)
    {
        int[] animations;
        if (!m_Animations.TryGetValue(itemId, out animations))
        {
            return false;
        }
        bodyAnimation = animations[0];
        faceAnimation = animations[1];
        return true;
    }
}
