using UnityEngine;

/// <summary>
/// The title bar on top of a panel: the panel's name and, beside it, the name of what the panel
/// shows now (a stage, a page).
/// </summary>
public class TopMenuTigger : MonoBehaviour
{
    public UILabel m_DialogName;
    public UILabel m_DialogName2;

    public void SetDialogName(string name)
    {
        m_DialogName.text = name;
    }

    public void SetDialogName2(string name)
    {
        m_DialogName2.text = name;
    }
}
