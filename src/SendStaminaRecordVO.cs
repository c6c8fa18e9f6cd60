/// <summary>
/// Stamina a friend gave the player: how much, whether the player has collected it, and whether
/// the player has given stamina back to that friend.
/// </summary>
public class SendStaminaRecordVO
{
    public long roleId;
    public int Stamina;
    public bool got;
    public bool rebated;
}
