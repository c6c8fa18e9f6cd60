using System.Collections.Generic;

/// <summary>
/// A wedding cutscene to be played (WeddingCGControl): the couple, the wedding items they chose
/// and the guests, who are the other roles taking part; for a replay, the viewer comments recorded
/// with it.
/// </summary>
public class WeddingCgGameInfo : BaseGameInfo
{
    public long GroomRoleId;
    public long BrideRoleId;

    /// <summary>
    /// The chosen items; the stage (step 1) names the cutscene.
    /// </summary>
    public List<WeddingItemReader.TInfo> weddingItems = new List<WeddingItemReader.TInfo>();

    /// <summary>
    /// Server second of the marriage, shown on the certificate.
    /// </summary>
    public int weddingTime;

    public bool isPlayBack;
    public List<BarrageData> Barrages = new List<BarrageData>();

    /// <summary>
    /// The groom among the roles taking part, or null.
    /// </summary>
    public PlayerPublicInfo groom
    {
        get { return Find(GroomRoleId); }
    }

    public PlayerPublicInfo bride
    {
        get { return Find(BrideRoleId); }
    }

    /// <summary>
    /// The roles taking part other than the couple, in their order.
    /// </summary>
    public List<PlayerPublicInfo> guests
    {
        get
        {
            List<PlayerPublicInfo> list = new List<PlayerPublicInfo>();
            foreach (PlayerPublicInfo info in playerInfos)
            {
                if (info != null && info.RoleID != GroomRoleId && info.RoleID != BrideRoleId)
                {
                    list.Add(info);
                }
            }
            return list;
        }
    }

    PlayerPublicInfo Find(long roleId)
    {
        if (roleId == 0)
        {
            return null;
        }
        foreach (PlayerPublicInfo info in playerInfos)
        {
            if (info != null && info.RoleID == roleId)
            {
                return info;
            }
        }
        return null;
    }
}
