using System.Collections;
using UnityEngine;

/// <summary>
/// Who caught a red packet: the sender, the packet's message, the share the player caught, how
/// many shares and how much of the amount were caught, and the list of catches (rows from the
/// proxy through m_CheckOtherImpl). The sender may send another packet from here; anyone else may
/// share their luck.
/// </summary>
public class CheckLuckyPacketPanel : BaseDialogPanel
{
    public WrapContentImpl<PacketCheckItem> m_CheckOtherImpl = new WrapContentImpl<PacketCheckItem>();
    public GameObject checkItemPrefab;
    public UIWrapContentEx checkList;

    public UILabel senderLabel;
    public UILabel messageLabel;
    public UILabel myAssetLabel;
    public UISprite coinSprite;
    public UILabel countLabel;
    public UILabel assetLabel;
    public UISprite randomSprite;
    public UIButton sendAgainBtn;
    public UIButton shareBtn;
    public UIButton closeBtn;

    const int PoolCount = 8;

    long m_SenderId;

    protected override void Awake()
    {
        base.Awake();
        EventDelegate.Add(sendAgainBtn.onClick, () =>
        {
            Close();
            Singleton<RedPacketProxy>.instance.ShowRedPacketPanel();
        });
        EventDelegate.Add(shareBtn.onClick, () =>
        {
            string share = Singleton<StringTableReader>.instance.GetItem("redpacket_share", myAssetLabel.text);
            ShareProxy.ShowScreenshotView(SingletonMonoBehaviour<RoleManager>.instance.RoleGender, SingletonMonoBehaviour<RoleManager>.instance.RoleAvatars, share, 1.0f);
        });
        EventDelegate.Add(closeBtn.onClick, Close);
    }

    /// <summary>
    /// The sender sees the button to send another packet, anyone else the share button (while
    /// sharing is open).
    /// </summary>
    public void UpDateBtnState(bool isSender)
    {
        Utility.Show(sendAgainBtn.gameObject, isSender);
        Utility.Show(shareBtn.gameObject, !isSender && ShareProxy.IsOpen());
    }

    /// <summary>
    /// Shows the packet of the sender (roleId) and the player's share of it (assets).
    /// </summary>
    public void CheckDataRefrish(long roleId, int assets, BagUseInfo info)
    {
        m_SenderId = roleId;
        senderLabel.text = roleId.ToString();
        StartCoroutine(ShowSender(roleId));
        messageLabel.text = info.message ?? string.Empty;
        myAssetLabel.text = assets.ToString();
        coinSprite.spriteName = info.coin;
        countLabel.text = string.Format("{0}/{1}", info.countCatch, info.countTotal);
        assetLabel.text = string.Format("{0}/{1}", info.assetCatch, info.assetTotal);
        randomSprite.spriteName = info.random == 0 ? "random1" : "random";
    }

    IEnumerator ShowSender(long roleId)
    {
        RefData<PlayerPublicInfo> sender = new RefData<PlayerPublicInfo>();
        yield return StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetSimpleRolePublic(roleId, sender));
        if (sender.data != null && roleId == m_SenderId)
        {
            senderLabel.text = sender.data.Nick;
        }
    }

    public void InitArea(int count)
    {
        m_CheckOtherImpl.Init(PoolCount, checkItemPrefab, checkList);
        m_CheckOtherImpl.ResetContent(count);
    }
}
