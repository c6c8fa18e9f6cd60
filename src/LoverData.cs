using System.Collections.Generic;
using SDO;

/// <summary>
/// One partner of a couple shown on the lovers' leaderboard: the gender and outfit to dress its
/// model in, and the board it was loaded for.
/// </summary>
public class LoverData
{
    public uint gender;
    public List<uint> avatarList;
    public RankType rankType;
}
