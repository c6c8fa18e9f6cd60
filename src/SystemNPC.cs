/// <summary>
/// A game character listed among the player's friends (KIKI, the guide of the dance school). It
/// is always shown online, with its own picture and line; talking to it opens its panel.
/// </summary>
public class SystemNPC : RelationVO
{
    public enum NPCType
    {
        KIKI = 0,
    }

    public NPCType npcType;

    public SystemNPC(NPCType type)
    {
        npcType = type;
        // NPCs have negative ids, apart from every role's.
        RoleId = -1 - (long)type;
        NickName = Singleton<StringTableReader>.instance.GetItem("npc_name_" + type.ToString().ToLower());
    }

    /// <summary>
    /// Resources path of the NPC's head picture.
    /// </summary>
    public string PhotoIcon
    {
        get { return "Icon/npc/" + npcType.ToString().ToLower(); }
    }

    public override string Desc
    {
        get { return Singleton<StringTableReader>.instance.GetItem("npc_desc_" + npcType.ToString().ToLower()); }
    }
}
