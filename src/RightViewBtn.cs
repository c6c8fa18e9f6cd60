/// <summary>
/// The buttons on the right of the pokedex panel; each value is the name of its child object.
/// </summary>
public enum RightViewBtn
{
    RightViewBtnCloth = 1,
    RightViewBtnEffce = 2,
    RightViewBtnMyCollection = 3,
}
