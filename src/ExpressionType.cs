/// <summary>
/// The faces a dancer makes at the end of a match: winning (shengli) and losing (shibai).
/// </summary>
public enum ExpressionType
{
    EXPRESSION_SHENGLI = 1,
    EXPRESSION_SHIBAI = 2,
}
