/// <summary>
/// Value-type achievement key of type number and level, compared field by field.
/// </summary>
public struct TAchieID
{
    public int m_type;
    public int m_level;

    public TAchieID(int _m_type, int _m_level)
    {
        m_type = _m_type;
        m_level = _m_level;
    }
}
