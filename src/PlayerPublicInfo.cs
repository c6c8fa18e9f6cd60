using System.Collections.Generic;
using SDO;

/// <summary>
/// What the client knows of a role that anyone may see: the server's public record (publicInfo)
/// and, beside it, the role's id, name and gender, outfit, skills and timed effects. RoleID, Nick
/// and Gender are kept apart from publicInfo (PlayerData.ParsePublicInfo copies them), so an info
/// built by hand keeps them when publicInfo is replaced.
/// </summary>
public class PlayerPublicInfo
{
    public RolePublicInfo publicInfo = new RolePublicInfo();

    public long RoleID;
    public string Nick = string.Empty;

    /// <summary>
    /// GenderPolicy.MALE or GenderPolicy.FEMALE.
    /// </summary>
    public uint Gender;

    /// <summary>
    /// The saved outfit.
    /// </summary>
    public AvatarInfo AvatrInfo = new AvatarInfo();

    public RoleSkillInfo skillInfo = new RoleSkillInfo();

    /// <summary>
    /// The server's record of the role's item effects, as a room sent it.
    /// </summary>
    public RoleItemBuffer itemBuffer;

    /// <summary>
    /// The role's timed effects.
    /// </summary>
    public List<ItemBuffer> BufferList = new List<ItemBuffer>();

    /// <summary>
    /// The role's dance attributes, as its login, its match or its NPC row gives them.
    /// </summary>
    public RoleAttrInfo attrInfo;

    public int Level
    {
        get { return publicInfo != null ? publicInfo.nLevel : 0; }
    }

    public string LevelString
    {
        get { return Level.ToString(); }
    }

    public int VipLevel
    {
        get { return publicInfo != null ? publicInfo.vipLevel : 0; }
    }

    /// <summary>
    /// The colour the role's name is shown in.
    /// </summary>
    public int RoleNameColor
    {
        get { return publicInfo != null ? publicInfo.nNameRGB : 0; }
    }

    /// <summary>
    /// The role broadcasts as an anchor.
    /// </summary>
    public bool IsTV
    {
        get { return publicInfo != null && publicInfo.bIsTV; }
    }

    /// <summary>
    /// The head picture the role shows.
    /// </summary>
    public int photoId
    {
        get { return publicInfo != null && publicInfo.stHeadPic != null ? (int)publicInfo.stHeadPic.headID : 0; }
    }

    /// <summary>
    /// The item ids of the saved outfit, in its order.
    /// </summary>
    public List<uint> avatarList
    {
        get
        {
            List<uint> list = new List<uint>();
            if (AvatrInfo != null && AvatrInfo.arrAvatarItem != null)
            {
                foreach (AvatarItem item in AvatrInfo.arrAvatarItem)
                {
                    list.Add((uint)item.nItemID);
                }
            }
            return list;
        }
    }

    /// <summary>
    /// The role's key on a stage.
    /// </summary>
    public RoleKey roleKey
    {
        get { return new RoleKey(RoleID, roleType); }
    }

    /// <summary>
    /// The kind of entity this info stands for on a stage.
    /// </summary>
    protected virtual RoleType roleType
    {
        get { return RoleType.Role; }
    }

    /// <summary>
    /// The effect is still on: its end time has not passed on the server's clock.
    /// </summary>
    public static bool BufferEnable(ItemBuffer buffer)
    {
        return buffer != null && buffer.nEndTime > Singleton<TimeManager>.instance.GetServerSeconds();
    }

    /// <summary>
    /// The role has an effect of this kind that is still on.
    /// </summary>
    public bool HasBufferNow(BufferType type)
    {
        return BufferEnable(GetItemBuffer(type));
    }

    /// <summary>
    /// The role's effect of this kind, whether or not it is still on; null when it has none.
    /// </summary>
    public ItemBuffer GetItemBuffer(BufferType type)
    {
        if (BufferList == null)
        {
            return null;
        }
        return BufferList.Find(buffer => buffer != null && buffer.bufferType == type);
    }

    /// <summary>
    /// The role's skill with this id, or null.
    /// </summary>
    public SkillInfo GetSkill(int skillId)
    {
        if (skillInfo == null || skillInfo.arrSkillInfo == null)
        {
            return null;
        }
        return skillInfo.arrSkillInfo.Find(skill => skill != null && (int)skill.skillID == skillId);
    }
}
