/// <summary>
/// The panel that lists an activity page (ActVo.TypePage): the activity panel (ActProxy), the
/// open-activity panel (ActOpenProxy) or the top-up panel (ActRechangeProxy).
/// </summary>
public enum ActPageType
{
    ACTIVE = 0,
    CUSTOM = 1,
    RECHANGEPAGE = 2,
}
