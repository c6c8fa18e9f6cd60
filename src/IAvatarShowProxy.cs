using System.Collections.Generic;

/// <summary>
/// A view that dresses a role's model in the outfit (item ids) it is given.
/// </summary>
public interface IAvatarShowProxy
{
    void SetAvatar(List<uint> avaList);
}
