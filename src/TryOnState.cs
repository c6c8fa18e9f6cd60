/// <summary>
/// What one step of the dressing-up history did to an item: put it on or took it off.
/// </summary>
public enum TryOnState
{
    TakeOff = 0,
    TryOn = 1,
}
