/// <summary>
/// One item the role is trying on in the store.
/// </summary>
public class TryGoods
{
    /// <summary>
    /// The row of the store list that shows it; -1 until the list is next built.
    /// </summary>
    public int iIndex = -1;

    /// <summary>
    /// How much of it would be bought: a count, or for a time item its duration in seconds.
    /// </summary>
    public int iQuantity;
}
