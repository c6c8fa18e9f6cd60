/// <summary>
/// The versus match's panel, as PKGamePlayProxy drives it.
/// </summary>
public interface IPKGamePlayProxy
{
    /// <summary>
    /// Shows or hides the tip that the special gauge can be used.
    /// </summary>
    void ShowSpTip(bool show);

    /// <summary>
    /// The special gauge, from 0 (1 and 2 are its two levels).
    /// </summary>
    void SetSp(float sp);

    void SetHeath(int redHealth, int blueHealth, int neutralHealth, int maxHealth);

    void SetMana(float redMana, float blueMana);
}
