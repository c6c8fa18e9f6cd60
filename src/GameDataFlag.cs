/// <summary>
/// One-time marks kept on the role's data (RoleManager.HasDataFlag / AddDataFlag): a guide or
/// first-time step that has been done.
/// </summary>
public enum GameDataFlag
{
    /// <summary>
    /// The avatar guide before mission level 10100006 has been played.
    /// </summary>
    GDF_FILL_KIKI_EXP = 1,
    /// <summary>
    /// The avatar guide before mission level 10100010 has been played.
    /// </summary>
    GDF_FILL_KIKI_EXP_2 = 2,
    GDF_NEW_POCESS_1 = 3,
    GDF_NEW_POCESS_2 = 4,
    /// <summary>
    /// The role has saved an outfit in the store for the first time.
    /// </summary>
    DataFlag_FirstSetAvatar = 5,
}
