/// <summary>
/// Points a returning player to the game entrance (GameGoPanel).
/// </summary>
public class GameGoHint : Hint
{
    public override string panelPath
    {
        get { return UIPath.GameGoPanel; }
    }
}
