/// <summary>
/// How a server (Zone) stands for the login list.
/// </summary>
public enum ZoneState
{
    Invalid = -1,
    Normal = 0,
    New = 1,
    Full = 2,
    Repair = 3,
}
