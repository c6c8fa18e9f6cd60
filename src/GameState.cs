/// <summary>
/// Top-level game states, from Login and Register to GamePlay.
/// </summary>
public enum GameState
{
    Login,
    Register,
    WorldMap,
    WaitingRoom,
    GamePlay,
}
