using System.Collections.Generic;
using SDO;

/// <summary>
/// One mail in the player's mailbox: its title (a string table key), when it was sent, who sent it
/// (a player or the system), whether it was read, and its detail (attachments, when it is
/// deleted).
/// </summary>
public class MailVO
{
    public string title = string.Empty;
    public string sendTime = string.Empty;
    public bool readed;
    public bool IsPlayerBox;
    public bool IsSystemBox;
    public MailDetail mailDetail = new MailDetail();
}

/// <summary>
/// The server's record of a mail: its id, the items attached (taken once received) and the server
/// time it is deleted at.
/// </summary>
public class MailDetail
{
    public long nMailID;
    public List<ItemBase> arrItemBase = new List<ItemBase>();
    public int nDeleteTime;
    public bool bReceived;
}
