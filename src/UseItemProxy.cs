using System;
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The action cards used in a room (GASUseRoomItemNoti): the card's effect plays from its user on
/// its target (the user itself for a card without one). The target is told to stop
/// (OnPlayerStopAction) and cannot walk until the effect has played or is interrupted.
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
    }

    protected override void OnDestroy()
    {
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
