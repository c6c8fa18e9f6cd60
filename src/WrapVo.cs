/// <summary>
/// The data of one row of a wrapped list (WrapContentImpl); each list's row data derives from it.
/// </summary>
public class WrapVo
{
    /// <summary>
    /// The position of this data in the list.
    /// </summary>
    public int index;
}
