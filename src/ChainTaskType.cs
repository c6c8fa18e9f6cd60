/// <summary>
/// The kinds of quest chain task; a dungeon task shows its outfit grade on the dungeon progress
/// panel (DuplicaterListPanel).
/// </summary>
public enum ChainTaskType
{
    ChainTaskType_Normal = 0,
    ChainTaskType_Dungeon = 1,
}
