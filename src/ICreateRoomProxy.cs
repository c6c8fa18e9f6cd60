/// <summary>
/// The view of a room-making panel (CreateWeddingRoomPanel), whose steps its CreateRoomProxy
/// drives.
/// </summary>
public interface ICreateRoomProxy
{
    void NextStep();

    void PreStep();

    /// <summary>
    /// Makes the room with what was chosen.
    /// </summary>
    void CreateRoomBtnHandler();
}
