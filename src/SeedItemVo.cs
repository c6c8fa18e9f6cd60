using UnityEngine;

/// <summary>
/// A seed in the garden's seed list or seed picker (SeedItem).
/// </summary>
public class SeedItemVo : WrapVo
{
    public uint seedid;
    public string seedname = string.Empty;
    public string seedIcon = string.Empty;

    /// <summary>
    /// The colour of the name: green for seeds the player has, grey for those to buy.
    /// </summary>
    public Color seedColor = Color.white;

    /// <summary>
    /// Tapping it sows (the player has the seed).
    /// </summary>
    public bool click = true;
}
