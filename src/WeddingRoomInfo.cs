using System.Collections.Generic;

/// <summary>
/// A wedding room: the couple, the wedding items they chose (WeddingItemReader ids: stage, ring,
/// outfit), its luxury and whether the wedding cutscene has been played.
/// </summary>
public class WeddingRoomInfo : RoomInfo
{
    public int weddingId;
    public long groomRoleId;
    public long brideRoleId;
    public List<uint> weddingItems = new List<uint>();

    /// <summary>
    /// The luxury: what the guests gave, which ranks the wedding.
    /// </summary>
    public int Luxury;

    /// <summary>
    /// The cutscene has been played; the room stays open for the guests after it.
    /// </summary>
    public bool afterMovie;

    /// <summary>
    /// The role is the groom or the bride.
    /// </summary>
    public bool IsCouple(long roleId)
    {
        return roleId != 0 && (roleId == groomRoleId || roleId == brideRoleId);
    }
}
