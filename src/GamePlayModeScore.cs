using System.Collections.Generic;

/// <summary>
/// One dancer's standing in a match: score and rank so far, and the buffers the dancer came in
/// with.
/// </summary>
public class GamePlayModeScore
{
    public RoleKey roleKey;
    public int score;
    public int rank;
    public List<ItemBuffer> buffer = new List<ItemBuffer>();

    /// <summary>
    /// The dancer's buffer of that type, or null.
    /// </summary>
    public ItemBuffer FindBuff(BufferType bufferType)
    {
        if (buffer == null)
        {
            return null;
        }
        return buffer.Find(item => item != null && item.bufferType == bufferType);
    }
}
