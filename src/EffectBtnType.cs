/// <summary>
/// The light-effect level filter of the pokedex: a level equals the item's effectlevel, and
/// EffcetBtnLevelAll lets every level through.
/// </summary>
public enum EffectBtnType
{
    EffcetBtnLevelAll = 0,
    EffcetBtnLevel1 = 1,
    EffcetBtnLevel2 = 2,
    EffcetBtnLevel3 = 3,
    EffcetBtnLevel4 = 4,
    EffcetBtnLevel5 = 5,
    EffcetBtnLevel6 = 6,
}
