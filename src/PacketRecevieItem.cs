using UnityEngine;

/// <summary>
/// A red packet the player caught: who sent it, its id, the kind's background and label, the
/// amount caught and its currency (coin sprite name), whether the amounts were random, and when
/// it was caught.
/// </summary>
public class PacketRecevieItemVo : WrapVo
{
    public long roleId;
    public int bagid;
    public string bagSprite = string.Empty;
    public string bagText = string.Empty;
    public int Account;
    public string coin = string.Empty;
    public int random;
    public int timestamp;
}

/// <summary>
/// A row of the red packets the player caught; a tap shows who else caught the packet.
/// </summary>
public class PacketRecevieItem : WrapItem
{
    public UILabel nameLabel;
    public UISprite bagSprite;
    public UILabel bagLabel;
    public UILabel accountLabel;
    public UISprite coinSprite;
    public UILabel timeLabel;

    PacketRecevieItemVo m_Vo;

    public override void InitX()
    {
        UIEventListener.Get(root).onClick = go =>
        {
            if (m_Vo != null && OpenPacketPanel.Action_CheckOthers != null)
            {
                OpenPacketPanel.Action_CheckOthers(m_Vo.bagid);
            }
        };
    }

    public override void SetItem(WrapVo vo)
    {
        m_Vo = vo as PacketRecevieItemVo;
        if (m_Vo == null)
        {
            return;
        }
        PlayerPublicInfo sender = SingletonMonoBehaviour<RoleManager>.instance.GetRoleInfoInCache(m_Vo.roleId);
        nameLabel.text = sender != null ? sender.Nick : m_Vo.roleId.ToString();
        bagSprite.spriteName = m_Vo.bagSprite;
        bagLabel.text = m_Vo.bagText;
        accountLabel.text = m_Vo.Account.ToString();
        coinSprite.spriteName = m_Vo.coin;
        timeLabel.text = DateTimeUtils.TimeFormat(m_Vo.timestamp, "yyyy/MM/dd HH:mm");
    }
}
