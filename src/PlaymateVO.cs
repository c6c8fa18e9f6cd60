namespace SDO
{
    /// <summary>
    /// A role the player played with lately (the friend panel's playmate group).
    /// </summary>
    public class PlaymateVO : RelationVO
    {
        /// <summary>
        /// Seconds of server time when the role became a playmate; later ones list first.
        /// </summary>
        public int addTime;
    }
}
