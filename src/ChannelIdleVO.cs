using SDO;

/// <summary>
/// A player idling in the same channel, offered as someone to talk to (the "free player" group).
/// </summary>
public class ChannelIdleVO : RelationVO
{
    RoleChannelIdleInfo mRoleInfo;

    public RoleChannelIdleInfo roleInfo
    {
        get { return mRoleInfo; }
        set
        {
            mRoleInfo = value;
            if (value != null)
            {
                gender = (uint)value.gender;
                level = value.nLevel;
            }
        }
    }
}
