using System;
using System.Collections;
using SDO;

/// <summary>
/// Joining a guild from outside it: applying to a guild, looking a guild up by its id (each guild
/// found goes to GetguildInfoHandler), and opening the window that lists guilds to join and the
/// guild lobby.
/// </summary>
public class JoinGuildProxy : Singleton<JoinGuildProxy>
{
    public event Action<GuildInfo> GetguildInfoHandler;

    /// <summary>
    /// Applies to join the guild; a sent application is confirmed by a message.
    /// </summary>
    public void joinGuild(uint guildId)
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(JoinGuildReq(guildId));
    }

    IEnumerator JoinGuildReq(uint guildId)
    {
        RLSJoinGuildReq req = new RLSJoinGuildReq();
        req.roleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        req.guildID = guildId;
        req.joinType = JoinType.JT_ASK;
        var net = new WaitForResp<RLSJoinGuildReq, RLSJoinGuildResp>(req, true);
        yield return net;
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            Singleton<MessageBoxManager>.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("guildproxy_24"));
        }
    }

    /// <summary>
    /// Looks the guild up by its id; what the server finds reaches GetguildInfoHandler.
    /// </summary>
    public void requstGetGuildInfoList_ByID(long guildId)
    {
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(GetGuildInfoListReq(guildId));
    }

    IEnumerator GetGuildInfoListReq(long guildId)
    {
        RLSGetGuildInfoListByIDReq req = new RLSGetGuildInfoListByIDReq();
        req.arrGuildID.Add((int)guildId);
        var net = new WaitForResp<RLSGetGuildInfoListByIDReq, RLSGetGuildInfoListByIDResp>(req, true);
        yield return net;
        if (net.error != null)
        {
            yield break;
        }
        foreach (GuildInfo info in net.resp.arrGuildInfo)
        {
            if (info != null && GetguildInfoHandler != null)
            {
                GetguildInfoHandler(info);
            }
        }
    }

    /// <summary>
    /// Opens the window listing guilds to apply to, for a player without a guild.
    /// </summary>
    public void PendingShowJoinGuildPanel()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.JoinGuildPanel);
    }

    public void PendingShowGuildLobbyPanel()
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GuildLobbyPanel);
    }
}
