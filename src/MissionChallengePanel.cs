using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level's challenge screen: its name, stamina and runs left today, its NPC dancers (holding
/// one shows its attributes), the fixed and the random awards, the friends' ranking, and the
/// sweep, ten-sweep and challenge buttons.
/// </summary>
public class MissionChallengePanel : BaseDialogPanel
{
    public static event Action Action_Exit;
    public static event Action Action_Sweep;
    public static event Action Action_MultiSweep;
    public static event Action Action_Challenge;

    /// <summary>
    /// An NPC's name is held (true) or let go (false): its object, its NPC id.
    /// </summary>
    public static event Action<Transform, int, bool> Action_NpcTips;

    /// <summary>
    /// Rows of the pool the friends' ranking recycles.
    /// </summary>
    public const int FriendPoolCount = 5;

    public UILabel m_Name;
    public UILabel m_Stamina;
    public UILabel m_TodayFinish;
    public UILabel m_StaminaCost;

    /// <summary>
    /// One label per NPC dancer slot; slots past the level's NPCs are hidden.
    /// </summary>
    public UILabel[] m_Npcs;

    public UIGrid m_FixAwardGrid;
    public UIGrid m_RanAwardGrid;

    /// <summary>
    /// The award cell copied into the grids: an icon ("icon"), a rarity frame ("rarity") and a
    /// quantity ("num").
    /// </summary>
    public GameObject m_AwardItem;

    public UIWrapContentEx m_FriendsList;
    public GameObject m_FriendItem;
    public WrapContentImpl<FriendItem> m_FriendImpl = new WrapContentImpl<FriendItem>();

    public GameObject m_Sweep;
    public GameObject m_MultiSweep;
    public GameObject m_Challenge;
    public GameObject m_Close;
    public UILabel m_SweepTips;
    public UILabel m_MultiSweepTips;

    readonly List<GameObject> m_FixAwards = new List<GameObject>();
    readonly List<GameObject> m_RanAwards = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        m_AwardItem.SetActive(false);
        m_FriendImpl.Init(FriendPoolCount, m_FriendItem, m_FriendsList);

        UIEventListener.Get(m_Sweep).onClick = delegate(GameObject go)
        {
            if (Action_Sweep != null)
            {
                Action_Sweep();
            }
        };
        UIEventListener.Get(m_MultiSweep).onClick = delegate(GameObject go)
        {
            if (Action_MultiSweep != null)
            {
                Action_MultiSweep();
            }
        };
        UIEventListener.Get(m_Challenge).onClick = delegate(GameObject go)
        {
            if (Action_Challenge != null)
            {
                Action_Challenge();
            }
        };
        // Closing leaves the level; the panel closed for a starting level keeps it.
        UIEventListener.Get(m_Close).onClick = delegate(GameObject go)
        {
            if (Action_Exit != null)
            {
                Action_Exit();
            }
            Close();
        };
    }

    public void SetInfo(string name, string stamina, string todayFinish, string staminaCost)
    {
        m_Name.text = name;
        m_Stamina.text = stamina;
        m_TodayFinish.text = todayFinish;
        m_StaminaCost.text = staminaCost;
    }

    /// <summary>
    /// Names the NPC dancers, names[i] being the NPC npcIds[i]; holding a name raises
    /// Action_NpcTips with its id.
    /// </summary>
    public void SetNpcs(List<string> names, List<int> npcIds)
    {
        for (int i = 0; i < m_Npcs.Length; ++i)
        {
            bool show = i < names.Count && i < npcIds.Count;
            m_Npcs[i].gameObject.SetActive(show);
            if (!show)
            {
                continue;
            }
            m_Npcs[i].text = names[i];
            UserData.Get(m_Npcs[i].gameObject).obj = npcIds[i];
            UIEventListener.Get(m_Npcs[i].gameObject).onTooltip = delegate(GameObject go, bool state)
            {
                if (Action_NpcTips != null)
                {
                    Action_NpcTips(go.transform, (int)UserData.Get(go).obj, state);
                }
            };
        }
    }

    /// <summary>
    /// Removes every award cell, before the level's awards are set again.
    /// </summary>
    public void ResetAward()
    {
        foreach (GameObject go in m_FixAwards)
        {
            Destroy(go);
        }
        foreach (GameObject go in m_RanAwards)
        {
            Destroy(go);
        }
        m_FixAwards.Clear();
        m_RanAwards.Clear();
    }

    /// <summary>
    /// Shows award index of the fixed (fix) or the random list: its icon, rarity frame and
    /// quantity text. An item award (itemTips) shows the item's tips when held.
    /// </summary>
    public void SetAward(bool fix, int index, uint itemId, string icon, string rarity, string quantity, bool itemTips)
    {
        List<GameObject> awards = fix ? m_FixAwards : m_RanAwards;
        UIGrid grid = fix ? m_FixAwardGrid : m_RanAwardGrid;
        while (awards.Count <= index)
        {
            GameObject cell = NGUITools.AddChild(grid.gameObject, m_AwardItem);
            cell.name = awards.Count.ToString();
            cell.SetActive(false);
            awards.Add(cell);
        }

        GameObject go = awards[index];
        go.SetActive(true);
        Transform iconTrans = go.transform.Find("icon");
        UISetUITexturePath.Get(iconTrans.gameObject).SetPath(icon);
        go.transform.Find("rarity").GetComponent<UISprite>().spriteName = rarity;
        go.transform.Find("num").GetComponent<UILabel>().text = quantity;
        UserData.Get(iconTrans.gameObject).obj = itemId;
        if (itemTips)
        {
            ItemTipsBridge.Get(iconTrans.gameObject);
        }
        else
        {
            ItemTipsBridge bridge = iconTrans.GetComponent<ItemTipsBridge>();
            if (bridge != null)
            {
                Destroy(bridge);
            }
        }
    }

    public void RepositionAward()
    {
        m_FixAwardGrid.Reposition();
        m_RanAwardGrid.Reposition();
    }

    /// <summary>
    /// The ten-sweep button can be used or is greyed out, with tips shown beside it then.
    /// </summary>
    public void SetMultiSweepAble(bool able, string tips)
    {
        SetButtonAble(m_MultiSweep, m_MultiSweepTips, able, tips);
    }

    public void SetSweepAble(bool able, string tips)
    {
        SetButtonAble(m_Sweep, m_SweepTips, able, tips);
    }

    static void SetButtonAble(GameObject button, UILabel tipsLabel, bool able, string tips)
    {
        UIGrayWidget gray = UIGrayWidget.Get(button);
        gray.colliderDisable = true;
        gray.Gray = !able;
        if (tipsLabel != null)
        {
            tipsLabel.gameObject.SetActive(!able);
            tipsLabel.text = able ? string.Empty : tips;
        }
    }
}
