using UnityEngine;

/// <summary>
/// One catch of a red packet: who caught it, how much (in which currency, coin sprite name),
/// when, and whether it was the best catch.
/// </summary>
public class PacketCheckItemVo : WrapVo
{
    public long roleId;
    public string rolename = string.Empty;
    public int Account;
    public string coin = string.Empty;
    public int opentime;
    public bool isbest;
}

/// <summary>
/// A row of the catches of a red packet; the player's own row is marked.
/// </summary>
public class PacketCheckItem : WrapItem
{
    public UILabel nameLabel;
    public UILabel accountLabel;
    public UISprite coinSprite;
    public UILabel timeLabel;
    public GameObject bestMark;
    public GameObject selfMark;

    public override void SetItem(WrapVo vo)
    {
        PacketCheckItemVo item = vo as PacketCheckItemVo;
        if (item == null)
        {
            return;
        }
        nameLabel.text = item.rolename;
        accountLabel.text = item.Account.ToString();
        coinSprite.spriteName = item.coin;
        timeLabel.text = DateTimeUtils.TimeFormat(item.opentime, "HH:mm:ss");
        Utility.Show(bestMark, item.isbest);
        Utility.Show(selfMark, SingletonMonoBehaviour<RoleManager>.instance.IsMe(item.roleId));
    }
}
