/// <summary>
/// The item ids that stand for the role's currencies. A count of one of them is read from the
/// role's assets, not from the bag; the bind jewel has no count of its own.
/// </summary>
public enum ItemQuick
{
    QUICK_COIN = 184,
    gcoin = QUICK_COIN,
    QUICK_CHARM = 185,
    QUICK_HAPPY = 186,
    QUICK_MUSIC = 187,
    QUICK_JEWEL = 188,
    money = QUICK_JEWEL,
    QUICK_BIND_JEWEL = 189,
    score = QUICK_BIND_JEWEL,
    QUICK_SOUL = 190,
}
