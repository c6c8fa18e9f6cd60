using UnityEngine;
using Xunit;

public class LuaTests
{
    [Fact]
    public void MissionCallsItsScriptsFunctions()
    {
        EngineStandIn.Reset();
        GameObject go = new GameObject("Mission");
        Mission mission = go.AddComponent<Mission>();
        mission.lua = go.AddComponent<LuaComponet>();
        mission.lua.SetProperty("stage", 3);
        mission.lua.SetLuaString("function OnMissionPass(pass) if pass then return 'stage ' .. stage .. ' passed' end return 'failed' end");

        Assert.Equal("stage 3 passed", mission.CallLua("OnMissionPass", true));
        Assert.Equal("failed", mission.CallLua("OnMissionPass", false));
        Assert.Null(mission.CallLua("Stop"));
    }
}
