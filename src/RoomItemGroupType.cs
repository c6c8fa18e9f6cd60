/// <summary>
/// The groups of the room's item cards, one tab each on the card panel: tab n (from 1) is the value
/// n - 1.
/// </summary>
public enum RoomItemGroupType
{
    Gift = 0,
}
