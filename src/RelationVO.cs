using SDO;

/// <summary>
/// One role in the player's relations (friend, playmate, bottle friend, black list, lover ...):
/// the role id and the friendship record the server keeps for it, with what the friend views show
/// and sort by.
/// </summary>
public class RelationVO
{
    public long RoleId;
    public FriendInfo friendShip;

    /// <summary>
    /// Server tick of the latest chat with this role; the friend list puts recent chats first.
    /// </summary>
    public uint chatTime;

    string mNickName;
    uint mGender;
    int mLevel;

    /// <summary>
    /// The role's name: the one set on the relation, else the one in its friendship record.
    /// </summary>
    public virtual string NickName
    {
        get
        {
            if (!string.IsNullOrEmpty(mNickName))
            {
                return mNickName;
            }
            return friendShip != null ? friendShip.friendName : string.Empty;
        }
        set { mNickName = value; }
    }

    /// <summary>
    /// GenderPolicy.MALE or FEMALE; 0 while unknown.
    /// </summary>
    public virtual uint gender
    {
        get
        {
            if (mGender == 0 && friendShip != null)
            {
                return (uint)friendShip.gender;
            }
            return mGender;
        }
        set { mGender = value; }
    }

    public virtual int level
    {
        get { return mLevel; }
        set { mLevel = value; }
    }

    /// <summary>
    /// The line shown under the name; only system NPCs have one of their own.
    /// </summary>
    public virtual string Desc
    {
        get { return string.Empty; }
    }

    /// <summary>
    /// Intimacy points with this role; 0 for a role that is not a friend.
    /// </summary>
    public int Intimacy;

    /// <summary>
    /// The intimacy shown beside a friend, e.g. "120".
    /// </summary>
    public virtual string FriendShipString
    {
        get { return Intimacy.ToString(); }
    }
}
