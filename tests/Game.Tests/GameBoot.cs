using System;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the Player does, on a fresh scene with fresh proxies, with a server
/// stand-in of its own; setUp gives that server the data the start loads.
/// </summary>
static class GameBoot
{
    public static GameServer Start(Action<GameServer> setUp = null)
    {
        ForgetStatics();
        // The dropped proxies' finalizers run now, on the old scene, not on the finalizer thread
        // in the middle of the next test.
        GC.Collect();
        GC.WaitForPendingFinalizers();
        EngineStandIn.Reset();
        PlatformSdk.Reset();
        ForgetStatics();
        GameServer server = new GameServer();
        if (setUp != null)
        {
            setUp(server);
        }
        PlayerHost.StartGame(server);
        EngineStandIn.Run(0.5f);
        return server;
    }

    static void ForgetStatics()
    {
        // A new process would make each Singleton anew and have no static callbacks set.
        foreach (Type type in typeof(GameManager).Assembly.GetTypes())
        {
            if (!type.ContainsGenericParameters)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                {
                    if (typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsLiteral && !field.IsInitOnly)
                    {
                        field.SetValue(null, null);
                    }
                }
            }
            for (Type baseType = type.BaseType; baseType != null && !type.ContainsGenericParameters; baseType = baseType.BaseType)
            {
                if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(Singleton<>))
                {
                    baseType.GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    break;
                }
            }
        }
    }
}
