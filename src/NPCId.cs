/// <summary>
/// The NPC dancers that fill a match played alone (RoleManager.GetNpc): three of each gender.
/// Each value is the NPC's id in NpcAttrReader.
/// </summary>
public enum NPCId
{
    dancerBoy1 = 1,
    dancerBoy2 = 2,
    dancerBoy3 = 3,
    dancerGirl1 = 4,
    dancerGirl2 = 5,
    dancerGirl3 = 6,
}
