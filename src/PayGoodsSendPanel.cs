using System;
using UnityEngine;

/// <summary>
/// The page of sending goods to a friend as a gift: the friend (picked through
/// Action_SelectSendFriend), a message, and the send (Action_DoSend), which the store's proxy
/// assigns.
/// </summary>
public class PayGoodsSendPanel : BaseDialogPanel
{
    public static Action Action_DoSend;
    public static Action Action_SelectSendFriend;

    /// <summary>
    /// The page's body, placed beside the button that opened it.
    /// </summary>
    public GameObject m_Root;
    public UILabel m_SendName;
    public GameObject m_SelectFriend;
    public UIInput m_Desc;
    public UILabel m_MoneyDesc;
    public GameObject m_Send;
    public GameObject m_Close;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_SelectFriend).onClick = go =>
        {
            if (Action_SelectSendFriend != null)
            {
                Action_SelectSendFriend();
            }
        };
        UIEventListener.Get(m_Send).onClick = go =>
        {
            if (Action_DoSend != null)
            {
                Action_DoSend();
            }
        };
        UIEventListener.Get(m_Close).onClick = go => Close();
    }

    /// <summary>
    /// The friend the goods go to.
    /// </summary>
    public void SetSendName(string name)
    {
        m_SendName.text = name;
    }

    /// <summary>
    /// What the gift is paid with.
    /// </summary>
    public void SetMoneyDest(string desc)
    {
        m_MoneyDesc.text = desc;
    }

    /// <summary>
    /// The message sent with the gift.
    /// </summary>
    public string GetSendDesc()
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
