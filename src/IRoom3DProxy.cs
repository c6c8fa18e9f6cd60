/// <summary>
/// The view of a 3D room (the panel its Room3DProxy or LeisureRoom3DProxy stands beside).
/// </summary>
public interface IRoom3DProxy
{
    /// <summary>
    /// The local player sat down (true) or stood up (false).
    /// </summary>
    void SitDown(bool sit);
}
