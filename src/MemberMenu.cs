using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The small menu opened on a guild member (UIPath.MemberMenu), one entry to a thing the player may
/// do to them, or, opened from it as UIPath.MemberConferring, one entry to each post the member
/// may be given. The menu is placed at the row or entry it was opened from; a tap outside closes
/// it.
/// </summary>
public class MemberMenu : BaseDialogPanel
{
    /// <summary>
    /// An entry of the member menu, with where it was tapped.
    /// </summary>
    public static event Action<MemberInteractiveType, Vector3> Action_Interactive;
    public static event Action Action_Exit;
    /// <summary>
    /// A post chosen for the member: the member's role and the post.
    /// </summary>
    public static event Action<long, int> Action_Conferring;

    /// <summary>
    /// The box of entries, placed at the target.
    /// </summary>
    public Transform m_Root;
    public UIGrid m_Grid;
    /// <summary>
    /// The entry each one is made from, with its label "Label".
    /// </summary>
    public GameObject m_ItemTemplate;
    public UILabel m_NameLabel;
    /// <summary>
    /// The area around the box; a tap on it closes the menu.
    /// </summary>
    public GameObject m_Mask;

    private bool m_Conferring;
    private long m_RoleId;
    private List<GameObject> m_Items = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        m_ItemTemplate.SetActive(false);
        UIEventListener.Get(m_Mask).onClick = delegate(GameObject go)
        {
            Exit();
        };
    }

    /// <summary>
    /// Fills the menu with the things the player may do to the member, in the order given, and
    /// places it at pos moved by offset.
    /// </summary>
    public void AdjustTargetPosition(Dictionary<MemberInteractiveType, string> items, Vector3 pos, Vector3 offset, SDO.GuildMemberInfo member)
    {
        m_Conferring = false;
        m_RoleId = member != null ? member.roleID : 0;
        ShowName();
        ClearItems();
        foreach (KeyValuePair<MemberInteractiveType, string> pair in items)
        {
            MemberInteractiveType type = pair.Key;
            AddItem(pair.Value, delegate(GameObject go)
            {
                OnInteractive(type, go.transform.position);
            });
        }
        Place(pos, offset);
    }

    /// <summary>
    /// Fills the menu with the posts (by post number) the member may be given, and places it at
    /// pos moved by offset.
    /// </summary>
    public void AdjustTargetPosition(Dictionary<int, string> posts, Vector3 pos, Vector3 offset, long roleId)
    {
        m_Conferring = true;
        m_RoleId = roleId;
        ShowName();
        ClearItems();
        foreach (KeyValuePair<int, string> pair in posts)
        {
            int postIndex = pair.Key;
            AddItem(pair.Value, delegate(GameObject go)
            {
                if (Action_Conferring != null)
                {
                    Action_Conferring(m_RoleId, postIndex);
                }
                Exit();
            });
        }
        Place(pos, offset);
    }

    /// <summary>
    /// The posts menu must be open before the proxy is told, since the proxy fills it at once.
    /// </summary>
    void OnInteractive(MemberInteractiveType type, Vector3 pos)
    {
        if (type == MemberInteractiveType.Conferring)
        {
            SingletonBehaviour<UIManager>.instance.AddPanelStartAsync(UIPath.MemberConferring, delegate(GameObject go)
            {
                if (Action_Interactive != null)
                {
                    Action_Interactive(type, pos);
                }
            });
            return;
        }
        if (Action_Interactive != null)
        {
            Action_Interactive(type, pos);
        }
    }

    /// <summary>
    /// The member menu is closed by the proxy; the posts menu closes itself.
    /// </summary>
    void Exit()
    {
        if (m_Conferring)
        {
            SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.MemberConferring);
        }
        else if (Action_Exit != null)
        {
            Action_Exit();
        }
        else
        {
            Close();
        }
    }

    void ShowName()
    {
        if (m_RoleId == 0)
        {
            NGUIUtil.CancleLoading(m_NameLabel.gameObject);
            m_NameLabel.text = string.Empty;
            return;
        }
        NGUIUtil.SetRoleName(m_NameLabel, m_RoleId);
    }

    void ClearItems()
    {
        foreach (GameObject item in m_Items)
        {
            // Hidden first, so that the grid leaves it out before it is gone at the frame's end.
            item.SetActive(false);
            NGUITools.Destroy(item);
        }
        m_Items.Clear();
    }

    void AddItem(string text, UIEventListener.VoidDelegate onClick)
    {
        GameObject item = NGUITools.AddChild(m_Grid.gameObject, m_ItemTemplate);
        item.name = m_Items.Count.ToString();
        item.SetActive(true);
        item.transform.Find("Label").GetComponent<UILabel>().text = text;
        UIEventListener.Get(item).onClick = onClick;
        m_Items.Add(item);
    }

    void Place(Vector3 pos, Vector3 offset)
    {
        m_Grid.Reposition();
        m_Root.position = pos;
        m_Root.localPosition += offset;
    }
}
