/// <summary>
/// The pages of DestroyItemExPanel: break the item down, or sell it.
/// </summary>
public enum DestroyPage
{
    DeCom,
    Sell,
}
