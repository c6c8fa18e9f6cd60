using SDO;

/// <summary>
/// The view of the leaderboards, as RankProxy hands it the server's answers: a page of a board
/// (the player's own zone or every zone), the player's own rank on a role, guild or couple board,
/// and the ranks of the player's friends on one.
/// </summary>
public interface IRankProxy
{
    void getRankResp(RASGetRankResp resp);
    void getRankAllResp(RASGetAllRankResp resp);
    void getSelfRankResp_Role(RankType type, PDBGetRoleRankInfoResp resp);
    void getSelfRankResp_Guild(RankType type, RLSGetGuildRankInfoResp resp);
    void getSelfRankResp_Lover(RankType type, RLSGetLoverRankInfoResp resp);
    void getFriendRankResp_Role(RankType type, PDBGetRoleRankInfoResp resp);
    void getFriendRankResp_Guild(RankType type, RLSGetGuildRankInfoResp resp);
    void getFriendRankResp_Lover(RankType type, RLSGetLoverRankInfoResp resp);
}
