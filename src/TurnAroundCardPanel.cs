using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The cards turned over at the end of a match: the cards lie face down; the one the player taps
/// turns up the first of the match's flop items, and the others then turn up the rest. A card
/// shows its item on its "front" (see RewardItemCell) and hides its "back".
/// </summary>
public class TurnAroundCardPanel : BaseDialogPanel
{
    public GameObject[] m_Cards;
    public GameObject m_Close;

    readonly List<ItemBase> m_Items = new List<ItemBase>();
    bool m_Turned;

    protected override void Awake()
    {
        base.Awake();
        for (int i = 0; i < m_Cards.Length; ++i)
        {
            UserData.Get(m_Cards[i]).obj = i;
            UIEventListener.Get(m_Cards[i]).onClick = delegate(GameObject go)
            {
                TurnAround((int)UserData.Get(go).obj);
            };
        }
        UIEventListener.Get(m_Close).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    void InitData(UIData<GASMatchEndNoti> data)
    {
        m_Items.Clear();
        if (data.data != null)
        {
            m_Items.AddRange(data.data.arrFlopItem);
        }
        m_Turned = false;
        m_Close.SetActive(false);
        for (int i = 0; i < m_Cards.Length; ++i)
        {
            m_Cards[i].SetActive(i < m_Items.Count);
            ShowFace(m_Cards[i], false);
        }
    }

    /// <summary>
    /// The tapped card gets the first item, the other cards the rest in order; then the panel can
    /// be closed.
    /// </summary>
    void TurnAround(int picked)
    {
        if (m_Turned || picked >= m_Items.Count)
        {
            return;
        }
        m_Turned = true;
        int next = 1;
        for (int i = 0; i < m_Cards.Length && i < m_Items.Count; ++i)
        {
            ItemBase item = i == picked ? m_Items[0] : m_Items[next++];
            Transform front = m_Cards[i].transform.Find("front");
            RewardItemCell.Show(front.gameObject, (uint)item.nItemID, item.nQuantity);
            ShowFace(m_Cards[i], true);
        }
        m_Close.SetActive(true);
    }

    static void ShowFace(GameObject card, bool up)
    {
        card.transform.Find("front").gameObject.SetActive(up);
        card.transform.Find("back").gameObject.SetActive(!up);
    }
}
