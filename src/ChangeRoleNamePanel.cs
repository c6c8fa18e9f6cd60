using UnityEngine;

/// <summary>
/// Renames the role: the field starts with the role's name, OK sends the name typed (keeping the
/// name's colour) and closes the panel. An empty name is refused.
/// </summary>
public class ChangeRoleNamePanel : BaseDialogPanel
{
    public UIInput m_Input;
    public GameObject m_OK;
    public GameObject m_Close;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_OK).onClick = delegate(GameObject go)
        {
            OnOK();
        };
        UIEventListener.Get(m_Close).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        m_Input.value = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Nick;
    }

    void OnOK()
    {
        string nick = m_Input.value.Trim();
        if (nick.Length == 0)
        {
            MessageBoxManager.instance.ShowStringTableMessage("input_name");
            return;
        }
        PlayerPublicInfo info = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo;
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<ItemProxy>.instance.SetNickEnum(nick, info.RoleNameColor));
        Close();
    }
}
