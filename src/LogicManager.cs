/// <summary>
/// The ids of the animations the store plays on a role trying clothes on: ActionType the body
/// animations (ActorAnimReader ids), FaceActionType the face animations (FaceAnimReader ids). A
/// try-on row of AvatarTryOnAnimationReader overrides them per item.
/// </summary>
public static class LogicManager
{
    public enum ActionType
    {
        /// <summary>
        /// Looks down at new clothes (jacket, suit, gloves and any other part).
        /// </summary>
        TryClose = 61,
        TryHair = 62,
        TryPant = 63,
        TryShoes = 64,
        TryLHand = 65,
        TryRHand = 66,
    }

    public enum FaceActionType
    {
        attempting = 111,
        CheckOut = 112,
        payself = 113,
        actived = 114,
    }
}
