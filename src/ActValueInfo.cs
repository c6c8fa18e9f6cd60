/// <summary>
/// An activity's value coins (the worth of its prizes); the proxies that hold one read none of
/// its fields.
/// </summary>
public class ActValueInfo
{
}
