/// <summary>
/// A special store's goods with its place in the server's sale list, which a buy request names
/// after the client has sorted the list.
/// </summary>
public class GoodsPriceInfoEx
{
    public int index;
    public SDO.GoodsPriceInfo info;
}
