using System;
using UnityEngine;

/// <summary>
/// The page of asking a friend to give the goods: the friend (picked through
/// Action_SelectAskFriend), a message, and the ask (Action_DoAsk), which the store's proxy
/// assigns.
/// </summary>
public class PayGoodsAskPanel : BaseDialogPanel
{
    public static Action Action_DoAsk;
    public static Action Action_SelectAskFriend;

    /// <summary>
    /// The page's body, placed beside the button that opened it.
    /// </summary>
    public GameObject m_Root;
    public UILabel m_AskName;
    public GameObject m_SelectFriend;
    public UIInput m_Desc;
    public GameObject m_Ask;
    public GameObject m_Close;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_SelectFriend).onClick = go =>
        {
            if (Action_SelectAskFriend != null)
            {
                Action_SelectAskFriend();
            }
        };
        UIEventListener.Get(m_Ask).onClick = go =>
        {
            if (Action_DoAsk != null)
            {
                Action_DoAsk();
            }
        };
        UIEventListener.Get(m_Close).onClick = go => Close();
    }

    /// <summary>
    /// The friend asked.
    /// </summary>
    public void SetAskName(string name)
    {
        m_AskName.text = name;
    }

    /// <summary>
    /// The message sent with the ask.
    /// </summary>
    public string GetAskDesc()
    {
        return m_Desc.value;
    }

    /// <summary>
    /// Puts the page's body at a screen position (kept where it is when no camera draws the
    /// panel).
    /// </summary>
    public void SetRootPosition(Vector3 screen)
    {
        if (m_kCamera == null)
        {
            return;
        }
        Vector3 world = m_kCamera.ScreenToWorldPoint(screen);
        m_Root.transform.position = new Vector3(world.x, world.y, m_Root.transform.position.z);
    }
}
