/// <summary>
/// The slots of the bag's outfit view: Hair to Shoe hold cloth, Wing to Body beauty items.
/// </summary>
public enum WearAvatarSlot
{
    None,
    Hair,
    Jacket,
    Pant,
    Shoe,
    Wing,
    Handy,
    Face,
    Shoulder,
    Body,
}
