using System.Collections.Generic;

/// <summary>
/// The items the role has put into trade slots: how many of each bag item are being traded, so
/// that the rest is all that may still be put in.
/// </summary>
public class TransactionProxy : Singleton<TransactionProxy>
{
    private readonly Dictionary<ulong, uint> m_Transacting = new Dictionary<ulong, uint>();

    /// <summary>
    /// The count of the bag item already in trade slots.
    /// </summary>
    public uint GetTransactingCount(ulong insId)
    {
        uint count;
        return m_Transacting.TryGetValue(insId, out count) ? count : 0;
    }

    /// <summary>
    /// Puts count more of the bag item into the trade.
    /// </summary>
    public void CountItemAdd(ulong insId, int count)
    {
        if (count <= 0)
        {
            return;
        }
        m_Transacting[insId] = GetTransactingCount(insId) + (uint)count;
    }
}
