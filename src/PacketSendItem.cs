using System;
using UnityEngine;

/// <summary>
/// A red packet the player sent (index: its place in the list): its id and kind (RedBagType), the amount
/// and currency (coin sprite name), how many there were and how many were caught, whether the
/// amounts were random, and when it was sent.
/// </summary>
public class PacketSendItemVo : WrapVo
{
    public int bagid;
    public int bagType;
    public int cost;
    public string coin = string.Empty;
    public int count;
    public int open;
    public int random;
    public int timestamp;
}

/// <summary>
/// A row of the red packets the player sent. Its check button shows who caught the packet; its
/// send-again button hands the row's place to Action_ReSend.
/// </summary>
public class PacketSendItem : WrapItem
{
    public static Action<int> Action_ReSend;

    public UILabel costLabel;
    public UISprite coinSprite;
    public UILabel countLabel;
    public UILabel timeLabel;
    public UISprite randomSprite;
    public UIButton checkBtn;
    public UIButton reSendBtn;

    PacketSendItemVo m_Vo;

    public override void InitX()
    {
        EventDelegate.Add(checkBtn.onClick, () =>
        {
            if (m_Vo != null && OpenPacketPanel.Action_CheckOthers != null)
            {
                OpenPacketPanel.Action_CheckOthers(m_Vo.bagid);
            }
        });
        EventDelegate.Add(reSendBtn.onClick, () =>
        {
            if (m_Vo != null && Action_ReSend != null)
            {
                Action_ReSend(m_Vo.index);
            }
        });
    }

    public override void SetItem(WrapVo vo)
    {
        m_Vo = vo as PacketSendItemVo;
        if (m_Vo == null)
        {
            return;
        }
        costLabel.text = m_Vo.cost.ToString();
        coinSprite.spriteName = m_Vo.coin;
        countLabel.text = string.Format("{0}/{1}", m_Vo.open, m_Vo.count);
        timeLabel.text = DateTimeUtils.TimeFormat(m_Vo.timestamp, "yyyy/MM/dd HH:mm");
        randomSprite.spriteName = m_Vo.random == 0 ? "random1" : "random";
    }
}
