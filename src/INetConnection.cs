/// <summary>
/// The game's link to its server: takes each message the game sends. What the server sends back
/// is handed to NetworkManager.Receive.
/// </summary>
public interface INetConnection
{
    void Send(object msg);
}
