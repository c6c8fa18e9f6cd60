namespace SDO
{
    /// <summary>
    /// A role's six dance attributes and its power, as the server sends them with a match (and as a
    /// mission's NPC is built from NpcAttrReader).
    /// </summary>
    public class RoleAttrInfo
    {
        public long nRoleID;
        public int nMan;
        public int nInt;
        public int nDex;
        public int nPer;
        public int nCha;
        public int nFee;
        public int nPow;
    }

    /// <summary>
    /// An NPC dancer of a match: who it is, its outfit, level, attributes and skills.
    /// </summary>
    public class NPCAttrInfo
    {
        public long nRoleID;
        public string szNPCName = string.Empty;
        public AvatarInfo stAvatarInfo = new AvatarInfo();
        public int nDance;
        public HeadPic stHeadPic = new HeadPic();
        public int nLevel;
        public int gender;
        public RoleAttrInfo stRoleAttrInfo = new RoleAttrInfo();
        public RoleSkillInfo stRoleSkillInfo = new RoleSkillInfo();
    }

    /// <summary>
    /// A role's state in a running match, as the match's notifications list them.
    /// </summary>
    public class RoleMatchStatus
    {
    }
}
