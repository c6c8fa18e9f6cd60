using UnityEngine;

/// <summary>
/// The event of the flying-chess tile the mascot stopped on: its icon and text. A tap closes it,
/// and the board goes on once it is gone.
/// </summary>
public class FlayStepEventPanel : BaseDialogPanel
{
    public UISprite m_Icon;
    public UILabel m_Desc;
    public GameObject m_OK;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_OK).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// Shows the event: the tile's icon, and the text of the string "flaystep_event_" plus its id.
    /// </summary>
    public void InitView(FlayGameStepInfo info)
    {
        m_Icon.spriteName = info.ICON;
        m_Desc.text = Singleton<StringTableReader>.instance.GetItem("flaystep_event_" + info.id);
    }
}
