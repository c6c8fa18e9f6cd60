/// <summary>
/// A timed effect on a role, given by an item. It is in effect until nEndTime.
/// </summary>
public class ItemBuffer
{
    public BufferType bufferType;

    /// <summary>
    /// When the effect runs out, in server Unix seconds.
    /// </summary>
    public int nEndTime;
}
