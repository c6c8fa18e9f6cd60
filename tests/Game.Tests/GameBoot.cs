using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the Player does, on a fresh scene, with a server stand-in of its own.
/// </summary>
static class GameBoot
{
    public static GameServer Start()
    {
        EngineStandIn.Reset();
        GameServer server = new GameServer();
        PlayerHost.StartGame(server);
        EngineStandIn.Run(0.5f);
        return server;
    }
}
