/// <summary>
/// Beside a view showing a couple: when the view opens, the player's own lover is loaded again,
/// so what the view offers (confession, wedding) follows the couple as it is now.
/// </summary>
public class LoverProxy : BaseProxy<ILoverProxy>
{
    void Start()
    {
        StartCoroutine(SingletonMonoBehaviour<FriendManager>.instance.LoadLover());
    }
}
