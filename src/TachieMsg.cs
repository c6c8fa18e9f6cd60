/// <summary>
/// Per-achievement state; the shown code reads only progress and prizelv.
/// </summary>
public class TachieMsg
{
    public int tag;
    public int rarity_level;
    public string name;
    public string type_name;
    public long progress;
    public string desc;
    public long prizelv;
}
