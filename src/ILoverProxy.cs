/// <summary>
/// A view showing a couple, beside which LoverProxy keeps the player's own lover up to date.
/// </summary>
public interface ILoverProxy
{
}
