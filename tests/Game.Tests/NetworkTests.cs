/*
 * Drives the request and reply path end to end. Each test boots a GameServer, scripts a reply or a
 * push, advances the engine with EngineStandIn.Run, and then checks what reached the server, the
 * caller, the message panel or a handler. The booted server and the NetworkManager and UIManager
 * singletons are shared, so each test first boots or resets.
 */
using System.Collections.Generic;
using SDO;
using UnityEngine;
using Xunit;

public class NetworkTests
{
    [Fact]
    public void RequestComesBackWithTheServersReply()
    {
        GameServer server = GameBoot.Start();
        GASExitGameResp given = new GASExitGameResp();
        server.SetReply<GASExitGameReq>(given);

        var net = new WaitForResp<GASExitGameReq, GASExitGameResp>(new GASExitGameReq { nRoleID = 7 });
        CoroutineProvider.instance.StartCoroutine(net);
        EngineStandIn.Run(0.1f);

        Assert.Equal(7, server.Last<GASExitGameReq>().nRoleID);
        // The reply must arrive as a new object, not the instance handed to SetReply, so the
        // caller never shares the server's copy.
        Assert.NotSame(given, net.resp);
        Assert.IsType<GASExitGameResp>(net.resp);
        Assert.Null(net.error);
    }

    [Fact]
    public void ErrorCodeInReplyReachesTheCallerAndIsShown()
    {
        GameServer server = GameBoot.Start();
        server.SetReply<GASExitGameReq>(new GASExitGameResp { nErrorCode = 5 });

        var net = new WaitForResp<GASExitGameReq, GASExitGameResp>(new GASExitGameReq());
        EngineStandIn.Run(0.1f);

        // No coroutine is started here. Still, after the engine runs, a single MoveNext already
        // reports completion with the reply filled in.
        Assert.False(net.MoveNext());
        Assert.Null(net.error);
        // A nonzero nErrorCode is not a transport error: error stays null, the reply is still
        // returned and that code's message is shown.
        Assert.Equal(5, net.resp.nErrorCode);
        MessagePanel shown = UIManager.instance.GetPanelComp<MessagePanel>(UIPath.MessagePanel);
        Assert.Contains(shown.GetComponentsInChildren<UILabel>(), label => label.text == NetworkManager.instance.GetErrorMessage(5));
    }

    [Fact]
    public void WithoutServerRequestEndsStandalone()
    {
        // Resetting without booting leaves no server, and the request's first step reports that as
        // Standalone.
        EngineStandIn.Reset();

        var net = new WaitForResp<GASExitGameReq, GASExitGameResp>(new GASExitGameReq());

        Assert.False(net.MoveNext());
        Assert.Equal(RespErrorType.Standalone, net.error);
    }

    [Fact]
    public void PushedNotificationReachesItsHandlerOnce()
    {
        GameServer server = GameBoot.Start();
        List<object> got = new List<object>();
        System.Action<object> handler = got.Add;
        // The same handler registered twice must still be called only once per push.
        NetworkManager.instance.Register((ushort)MSGID_RELATIONSERVER.MSGID_RLS_BEKICKEDOUT_NOTI, handler);
        NetworkManager.instance.Register((ushort)MSGID_RELATIONSERVER.MSGID_RLS_BEKICKEDOUT_NOTI, handler);

        server.Push(new RLSBeKickedOutNoti { kickerName = "leader" });
        EngineStandIn.Run(0.1f);

        Assert.Equal("leader", Assert.IsType<RLSBeKickedOutNoti>(Assert.Single(got)).kickerName);
    }
}
