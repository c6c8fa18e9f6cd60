using System;
using System.Collections.Generic;
using RALSAVO;
using UnityEngine;

/// <summary>
/// The red packets: a send tab (where the packet goes, its currency and amount, how many shares,
/// random or equal shares, a message) and the lists of the packets the player sent and caught,
/// each with its totals. Sending, the lists and closing run the static Action_* callbacks the
/// proxy sets; the lists' rows come from the proxy through m_SendImpl and m_RecevieImpl.
/// </summary>
public class RedPacketPanel : BaseDialogPanel
{
    public static Action Action_Exit;
    public static Action<RedPacketInfo> m_Action_RedPacketSend;
    public static Action Action_MySend;
    public static Action Action_MyReceive;

    /// <summary>
    /// Tabs: 0 send, 1 sent, 2 caught; the StackView shows the page of the tab.
    /// </summary>
    public UIToggleGroup tabGroup;
    public StackView pages;

    /// <summary>
    /// Where the packet goes: 0 everyone (system), 1 the room, 2 the guild.
    /// </summary>
    public UIToggleGroup bagTypeGroup;

    /// <summary>
    /// The currency: 0 coins, 1 tickets.
    /// </summary>
    public UIToggleGroup assetGroup;
    public UIInput assetInput;
    public UIInput countInput;
    public UIInput messageInput;
    public UIToggle randomToggle;
    public UIButton sendBtn;
    public UIButton exitBtn;

    public WrapContentImpl<PacketSendItem> m_SendImpl = new WrapContentImpl<PacketSendItem>();
    public GameObject sendItemPrefab;
    public UIWrapContentEx sendList;
    public UILabel[] sendAssetLabels = new UILabel[0];
    public UILabel sendCountLabel;

    public WrapContentImpl<PacketRecevieItem> m_RecevieImpl = new WrapContentImpl<PacketRecevieItem>();
    public GameObject receiveItemPrefab;
    public UIWrapContentEx receiveList;
    public UILabel[] receiveAssetLabels = new UILabel[0];
    public UILabel receiveCountLabel;
    public UILabel bestCountLabel;

    const int PoolCount = 8;

    protected override void Awake()
    {
        base.Awake();
        PacketSendItem.Action_ReSend = index => Singleton<RedPacketProxy>.instance.ReSendPacket(index);
        EventDelegate.Add(tabGroup.OnToggleChange, OnTabChanged);
        EventDelegate.Add(sendBtn.onClick, OnSend);
        EventDelegate.Add(exitBtn.onClick, () =>
        {
            if (Action_Exit != null)
            {
                Action_Exit();
            }
        });
    }

    /// <summary>
    /// Opens the send tab with the packet going where the player is: the room while in one, else
    /// everyone.
    /// </summary>
    public void selectBagType()
    {
        tabGroup.SelecedIndex = 0;
        pages.SetIndex(0);
        bool inRoom = SingletonBehaviour<GameManager>.instance.state == GameState.WaitingRoom;
        bagTypeGroup.SelecedIndex = inRoom ? (int)RedBagType.REDBAGTYPE_ROOM : (int)RedBagType.REDBAGTYPE_SYSTEM;
    }

    void OnTabChanged()
    {
        int tab = tabGroup.SelecedIndex;
        pages.SetIndex(tab);
        if (tab == 1 && Action_MySend != null)
        {
            Action_MySend();
        }
        else if (tab == 2 && Action_MyReceive != null)
        {
            Action_MyReceive();
        }
    }

    /// <summary>
    /// Hands the packet filled in to the proxy. The amount and the number of shares must be whole
    /// numbers above 0, with at least 1 a share.
    /// </summary>
    void OnSend()
    {
        int asset;
        int count;
        if (!int.TryParse(assetInput.value, out asset) || !int.TryParse(countInput.value, out count)
            || asset <= 0 || count <= 0 || count > asset)
        {
            Singleton<MessageBoxManager>.instance.ShowStringTableMessage("redpacket_input_error");
            return;
        }
        RedPacketInfo info = new RedPacketInfo();
        info.m_RedBagType = (RedBagType)Mathf.Max(0, bagTypeGroup.SelecedIndex);
        info.m_AssetType = assetGroup.SelecedIndex == 1 ? AssetType.ASSETTYPE_TICKET : AssetType.ASSETTYPE_COIN;
        info.m_Asset = asset;
        info.m_count = count;
        info.m_Random = randomToggle.value ? 1 : 0;
        info.m_Message = messageInput.value;
        if (m_Action_RedPacketSend != null)
        {
            m_Action_RedPacketSend(info);
        }
    }

    /// <summary>
    /// The totals of the packets the player sent: the amount in each currency and how many.
    /// </summary>
    public void ShowMySendTotal(long roleId, List<int> assets, int sendCount)
    {
        ShowAssets(sendAssetLabels, assets);
        sendCountLabel.text = sendCount.ToString();
    }

    /// <summary>
    /// The totals of the packets the player caught: the amount in each currency, how many, and
    /// how many times the player's catch was the best.
    /// </summary>
    public void showMyRecevieTotal(long roleId, List<int> assets, int receiveCount, int best)
    {
        ShowAssets(receiveAssetLabels, assets);
        receiveCountLabel.text = receiveCount.ToString();
        bestCountLabel.text = best.ToString();
    }

    static void ShowAssets(UILabel[] labels, List<int> assets)
    {
        for (int i = 0; i < labels.Length; ++i)
        {
            if (labels[i] != null)
            {
                labels[i].text = i < assets.Count ? assets[i].ToString() : "0";
            }
        }
    }

    public void InitMySendArea(int count)
    {
        m_SendImpl.Init(PoolCount, sendItemPrefab, sendList);
        m_SendImpl.ResetContent(count);
    }

    public void InitMyRecevieArea(int count)
    {
        m_RecevieImpl.Init(PoolCount, receiveItemPrefab, receiveList);
        m_RecevieImpl.ResetContent(count);
    }
}
