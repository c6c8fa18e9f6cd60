/// <summary>
/// One tab of a list's filter bar: the kind of item it keeps, its icon (the ItemFilterItem row
/// adds the selected or normal suffix) and its text.
/// </summary>
public class FilterInfo
{
    public ItemFilterType eType;
    public string spriteName;
    public string label;

    public FilterInfo(ItemFilterType eType, string spriteName, string label)
    {
        this.eType = eType;
        this.spriteName = spriteName;
        this.label = label;
    }
}
