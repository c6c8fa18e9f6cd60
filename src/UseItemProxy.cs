using System;
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The action cards used in a room (GASUseRoomItemNoti): the card's effect plays from its user on
/// its target (the user itself for a card without one). The target is told to stop
/// (OnPlayerStopAction) and cannot walk until the effect has played or is interrupted. It answers
/// the action card panel: the role's action cards of the chosen group (the ActionCardReader items
/// the bag holds), using one, and closing it.
/// </summary>
public class UseItemProxy : ObserverMonoBehaviour
{
    /// <summary>
    /// A role is to stop where it is: an action card is played on it.
    /// </summary>
    public List<Action<long>> OnPlayerStopAction = new List<Action<long>>();

    /// <summary>
    /// The playing card effect on each role, by role id.
    /// </summary>
    readonly Dictionary<long, int> m_Actions = new Dictionary<long, int>();

    void Awake()
    {
        NetWorkComp net = GetComponent<NetWorkComp>();
        if (net == null)
        {
            net = gameObject.AddComponent<NetWorkComp>();
        }
        net.Register(this);
        ActionCardPanel.Action_TypeChanged += OnCardTypeChanged;
        ActionCardPanel.Action_ShowCardItem += OnShowCard;
        ActionCardPanel.Action_TriggerCard += OnUseCard;
        ActionCardPanel.Action_Exit += OnCardsExit;
    }

    protected override void OnDestroy()
    {
        ActionCardPanel.Action_TypeChanged -= OnCardTypeChanged;
        ActionCardPanel.Action_ShowCardItem -= OnShowCard;
        ActionCardPanel.Action_TriggerCard -= OnUseCard;
        ActionCardPanel.Action_Exit -= OnCardsExit;
        foreach (long roleId in new List<long>(m_Actions.Keys))
        {
            InterruptActionCard(roleId);
        }
        base.OnDestroy();
    }

    /// <summary>
    /// The role may walk: no card effect is playing on it.
    /// </summary>
    public bool CanMove(long roleId)
    {
        int index;
        if (!m_Actions.TryGetValue(roleId, out index))
        {
            return true;
        }
        if (SingletonMonoBehaviour<EffectManager>.instance.EffectIsPlaying(index))
        {
            return false;
        }
        m_Actions.Remove(roleId);
        return true;
    }

    /// <summary>
    /// Stops the card effect playing on the role, if any.
    /// </summary>
    public void InterruptActionCard(long roleId)
    {
        int index;
        if (!m_Actions.TryGetValue(roleId, out index))
        {
            return;
        }
        m_Actions.Remove(roleId);
        if (SingletonMonoBehaviour<EffectManager>.hasInstance())
        {
            SingletonMonoBehaviour<EffectManager>.instance.StopEffect(index);
        }
    }

    static ActionCardPanel cardPanel
    {
        get { return SingletonBehaviour<UIManager>.instance.GetPanelComp<ActionCardPanel>(UIPath.ActionCardPanel); }
    }

    /// <summary>
    /// The role's action cards, one to a bag unit: every action card is of the room's one group,
    /// Gift.
    /// </summary>
    static List<ItemUnit> cards
    {
        get
        {
            List<ItemUnit> list = new List<ItemUnit>();
            foreach (ItemUnit unit in Singleton<ItemProxy>.instance.TransferItems.Values)
            {
                if (Singleton<ActionCardReader>.instance.GetItem(unit.nItemID) != null)
                {
                    list.Add(unit);
                }
            }
            return list;
        }
    }

    void OnCardTypeChanged(RoomItemGroupType group)
    {
        cardPanel.ResetCards(cards.Count, true);
    }

    void OnShowCard(int index, int lastIndex)
    {
        List<ItemUnit> list = cards;
        if (index < 0 || index >= list.Count)
        {
            return;
        }
        ItemUnit unit = list[index];
        ItemData item = Singleton<ItemReader>.instance.GetItem((uint)unit.nItemID);
        string name = item != null ? item.Name : string.Empty;
        string icon = item != null ? StoreProxy.GetItemIconPath(item) : string.Empty;
        cardPanel.SetCard(index, (uint)unit.nItemID, unit.nItemInsID, name, null, (int)unit.nQuantity, icon, string.Empty, true, false);
    }

    /// <summary>
    /// Uses the card: the room plays it for everyone (GASUseRoomItemNoti).
    /// </summary>
    void OnUseCard(int index)
    {
        List<ItemUnit> list = cards;
        if (index < 0 || index >= list.Count)
        {
            return;
        }
        GASUseRoomItemReq req = new GASUseRoomItemReq();
        req.nRoleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
        req.nItemID = list[index].nItemID;
        StartCoroutine(new WaitForResp<GASUseRoomItemReq, GASUseRoomItemResp>(req, true));
    }

    void OnCardsExit()
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.ActionCardPanel);
    }

    void GASUseRoomItemNoti(GASUseRoomItemNoti noti)
    {
        int effectId = Singleton<ActionCardReader>.instance.GetItemEffectId(noti.nItemID);
        if (effectId == EffectManager.InvalidId)
        {
            return;
        }
        long targetId = noti.nTargetID != 0 ? noti.nTargetID : noti.nRoleID;
        StageManager stage = SingletonMonoBehaviour<StageManager>.instance;
        Player user = stage.GetPlayer(noti.nRoleID);
        Player target = stage.GetPlayer(targetId);
        if (target == null)
        {
            return;
        }
        InterruptActionCard(targetId);
        WeakAction.Execute<long>(OnPlayerStopAction, targetId);
        int index = SingletonMonoBehaviour<EffectManager>.instance.PlayEffect(effectId, user != null ? user.gameObject : target.gameObject, target.gameObject);
        if (index != EffectManager.InvalidIndex)
        {
            m_Actions[targetId] = index;
        }
    }
}
