using SDO;

/// <summary>
/// Names one entity on a stage: a role id with the kind of entity it is, since an NPC and a role
/// may share an id. Two keys with the same id and kind are equal.
/// </summary>
public class RoleKey
{
    public long roleId;
    public RoleType type;

    public RoleKey()
    {
    }

    public RoleKey(long roleId, RoleType type)
    {
        this.roleId = roleId;
        this.type = type;
    }

    public override bool Equals(object obj)
    {
        RoleKey other = obj as RoleKey;
        return !ReferenceEquals(other, null) && other.roleId == roleId && other.type == type;
    }

    public override int GetHashCode()
    {
        return roleId.GetHashCode() * 31 + (int)type;
    }

    public static bool operator ==(RoleKey a, RoleKey b)
    {
        if (ReferenceEquals(a, null))
        {
            return ReferenceEquals(b, null);
        }
        return a.Equals(b);
    }

    public static bool operator !=(RoleKey a, RoleKey b)
    {
        return !(a == b);
    }
}
