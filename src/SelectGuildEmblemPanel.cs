using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Choosing the guild's medal among those the server lists for the guild; the guild's present
/// medal is marked. A tap on a medal asks for it and closes the window.
/// </summary>
public class SelectGuildEmblemPanel : BaseDialogPanel
{
    public UIGrid m_Grid;
    /// <summary>
    /// The entry each medal is made from, with its texture "icon" and mark "selected".
    /// </summary>
    public GameObject m_ItemTemplate;
    public GameObject m_CloseButton;

    private List<GameObject> m_Items = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        m_ItemTemplate.SetActive(false);
        UIEventListener.Get(m_CloseButton).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    /// <summary>
    /// Lists the medals the proxy holds; called again when the server's list arrives.
    /// </summary>
    public void Start()
    {
        foreach (GameObject item in m_Items)
        {
            item.SetActive(false);
            NGUITools.Destroy(item);
        }
        m_Items.Clear();

        SDO.GuildInfo guild = Singleton<GuildProxy>.instance.myGuildInfo;
        foreach (SDO.GuildMedal medal in Singleton<GuildProxy>.instance.GuildMedalList)
        {
            SDO.GuildMedal choice = medal;
            GameObject item = NGUITools.AddChild(m_Grid.gameObject, m_ItemTemplate);
            item.name = m_Items.Count.ToString();
            item.SetActive(true);
            NGUIUtil.SetUITexturePath(item.transform.Find("icon").GetComponent<UITexture>(), "Icon/guild/" + medal.nMedalID);
            item.transform.Find("selected").gameObject.SetActive(guild != null && guild.guildMedal == (uint)medal.nMedalID);
            UIEventListener.Get(item).onClick = delegate(GameObject go)
            {
                Singleton<GuildProxy>.instance.SetPhoto(choice);
                Close();
            };
            m_Items.Add(item);
        }
        m_Grid.Reposition();
    }
}
