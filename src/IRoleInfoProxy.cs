/// <summary>
/// A role's profile as RoleInfoProxy drives it: its model is dressed in the outfit the proxy
/// loads.
/// </summary>
public interface IRoleInfoProxy : IAvatarShowProxy
{
}
