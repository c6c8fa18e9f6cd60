/// <summary>
/// The judgement of one note played, worst to best, as the server's SDO.OperationResult counts it.
/// </summary>
public enum CheckType
{
    Miss = 0,
    Bad = 1,
    Ok = 2,
    Perfect = 3,
}
