/*
 * Dialog whose label is filled from the string table; clicking the go button starts the
 * GameGoGuide guide and then closes the dialog.
 */
using UnityEngine;

public class GameGoPanel : BaseDialogPanel
{
    public GameObject m_Go = null;
    public UILabel m_count = null;

    protected override void Awake()
    {
        base.Awake();

        m_count.text = Singleton<StringTableReader>.instance.GetItem("GameGoPanel_desc");
        UIEventListener.Get(m_Go).onClick = (GameObject go) => 
        {
            Singleton<GuideProxy>.instance.BeginGuide(GuideType.GameGoGuide);
            Close();
        };
    }
}
