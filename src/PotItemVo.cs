/// <summary>
/// How a flowerpot of the garden shows (PotItem): what grows in it and what it needs.
/// </summary>
public class PotItemVo : WrapVo
{
    /// <summary>
    /// The pot's sprite.
    /// </summary>
    public string pot = string.Empty;

    /// <summary>
    /// The plant's sprite, "seedId_stage" (stage 1 to 3).
    /// </summary>
    public string spritename = string.Empty;

    public bool planted;

    /// <summary>
    /// Server second the plant is ripe.
    /// </summary>
    public int reapTime;

    /// <summary>
    /// How many waterings the plant still lacks.
    /// </summary>
    public int watering;

    /// <summary>
    /// The plant may be watered now (it lacks water, or its watering cooldown is over).
    /// </summary>
    public bool towater;

    public bool ripe;

    /// <summary>
    /// The plant bears a treasure (isTreasure is the server's flag, treasure what is shown).
    /// </summary>
    public bool isTreasure;
    public bool treasure;
}
