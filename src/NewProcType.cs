/// <summary>
/// The start a new player picks on the NewProcess panel: none until one side is chosen.
/// </summary>
public enum NewProcType
{
    none,
    newHand,
    oldHand,
}
