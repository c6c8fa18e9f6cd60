/// <summary>
/// Why a request got no reply. RespOK is also the error code of a good reply.
/// </summary>
public enum RespErrorType
{
    RespOK = 0,
    // No server is connected: the game runs on its own and handles the request itself.
    Standalone = 1,
}
