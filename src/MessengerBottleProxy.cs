using System.Collections.Generic;

/// <summary>
/// The messenger bottles: the bottles the player has picked up (their senders are listed among
/// the friends as bottle friends) and the queue of bottles to show the player.
/// </summary>
public class MessengerBottleProxy : Singleton<MessengerBottleProxy>
{
    public List<TBBottleInfo> tbBottleInfos = new List<TBBottleInfo>();

    public ShowBottleQueue BottleQueue = new ShowBottleQueue();
}

/// <summary>
/// The server's record of one bottle: its id, who threw it and what kind it is.
/// </summary>
public class TBBottleInfo
{
    public enum BottleType
    {
        /// <summary>A mood thrown to anyone.</summary>
        Mood = 0,
        /// <summary>A bottle asking for a friend.</summary>
        Relation = 1,
    }

    public long bottleID;
    public ulong sourceRoleId;
    public BottleType bottleType;
}
