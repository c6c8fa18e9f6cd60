/// <summary>
/// Modules that stay locked until the role meets their condition; each value is the module's id
/// in OpenModuleTable. NoticProxy.IsUnLockForLockIndex tells whether one is open.
/// </summary>
public enum LockIndex
{
    /// <summary>
    /// The pokedex.
    /// </summary>
    tujian = 10,
    /// <summary>
    /// Achievements.
    /// </summary>
    chengjiu = 11,
    /// <summary>
    /// Refining (levelling up) clothes.
    /// </summary>
    Dressupgrade = 12,
    Garden = 13,
    /// <summary>
    /// The guild.
    /// </summary>
    DanceCompany = 14,
}
