using System;
using SDO;

/// <summary>
/// One chat line: who sent it (RoleId) to whom (DestId, for a private chat), on which channel,
/// what it says and when. The is* flags tell the channel the views file it under.
/// </summary>
public class ChatVO
{
    /// <summary>
    /// Seconds between two chats beyond which the views put the time above the later one.
    /// </summary>
    public static int ShowTimeRate = 300;

    static long s_NextChatId = 1;

    /// <summary>
    /// Number of the chat in this run of the game; rich-text links name the chat by it.
    /// </summary>
    public long ChatId;

    public long RoleId;
    public long DestId;

    /// <summary>
    /// The names of the sender and of the role it was said to, as known when it was said.
    /// </summary>
    public string roleName = string.Empty;
    public string destRoleName = string.Empty;
    public string message = string.Empty;
    public ChatType chatType = ChatType.Current;

    /// <summary>
    /// Server seconds when the chat was said; orders the chats.
    /// </summary>
    public int timestamp;

    /// <summary>
    /// A line of the game itself (notices, red packets), not of a player.
    /// </summary>
    public bool system;

    /// <summary>
    /// Said in the anchor's (TV) channel.
    /// </summary>
    public bool tv;

    /// <summary>
    /// A lover horn: a horn naming the sender's lover (DestId).
    /// </summary>
    public bool lover;

    /// <summary>
    /// Loaded from the saved history rather than said in this session.
    /// </summary>
    public bool isHistroy;

    /// <summary>
    /// Read by the player (private chats count their unread ones).
    /// </summary>
    public bool readed;

    public ChatVO()
    {
        ChatId = s_NextChatId++;
        timestamp = Singleton<TimeManager>.instance.GetServerSeconds();
    }

    public DateTime time
    {
        get { return DateTimeUtils.UnixTimestampToDateTime(timestamp); }
    }

    public bool isSelf
    {
        get { return RoleId == SingletonMonoBehaviour<RoleManager>.instance.RoleId; }
    }

    public bool isSystem
    {
        get { return system; }
    }

    public bool isTV
    {
        get { return tv; }
    }

    public bool isPrivate
    {
        get { return !system && !tv && chatType == ChatType.Private; }
    }

    public bool isCurrent
    {
        get { return !system && !tv && chatType == ChatType.Current; }
    }

    public bool isGuild
    {
        get { return !system && !tv && chatType == ChatType.Guild; }
    }

    public bool isSpeaker
    {
        get
        {
            return !system && !tv && (chatType == ChatType.SmallSpeaker || chatType == ChatType.BigSpeaker
                || chatType == ChatType.USpeaker);
        }
    }

    public bool isSmallSpeaker
    {
        get { return isSpeaker && chatType == ChatType.SmallSpeaker && !lover; }
    }

    public bool isBigSpeaker
    {
        get { return isSpeaker && chatType == ChatType.BigSpeaker && !lover; }
    }

    public bool isLoverSmallSpeaker
    {
        get { return isSpeaker && chatType == ChatType.SmallSpeaker && lover; }
    }

    public bool isLoverBigSpeaker
    {
        get { return isSpeaker && chatType == ChatType.BigSpeaker && lover; }
    }

    public bool isUSpeaker
    {
        get { return isSpeaker && chatType == ChatType.USpeaker; }
    }
}
