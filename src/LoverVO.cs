using SDO;

/// <summary>
/// The lover of a role: the partner's id and friendship record and the couple's record
/// (loverInfo: bond level and value, keepsake, confession and wedding dates), with the couple's
/// pledge.
/// </summary>
public class LoverVO : RelationVO
{
    public LoverInfo loverInfo;

    /// <summary>
    /// The pledge the couple wrote; empty until one is set.
    /// </summary>
    public string LoverDeclaration = string.Empty;
}
