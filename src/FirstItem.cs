/// <summary>
/// The widgets of one prize slot of a gift page (name, count and icon).
/// </summary>
public class FirstItem
{
    public UILabel name;
    public UILabel count;
    public UITexture icon;
}
