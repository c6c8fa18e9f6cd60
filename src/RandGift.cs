using System;
using System.Collections;
using SDO;
using UnityEngine;

/// <summary>
/// The random gift page: its prizes stand in a ring of slots; a draw runs the light round the
/// ring and stops it on the prize won.
/// </summary>
public class RandGift : BaseDialogPanel
{
    public GameObject m_BuyBtn;
    public UILabel m_FreeTimes;
    /// <summary>
    /// The prize slots in ring order; each has an "icon" texture, a "num" label and a "light".
    /// </summary>
    public GameObject[] m_Slots;

    /// <summary>
    /// The draw button.
    /// </summary>
    public static event Action Action_RandBuyGift;

    public const float StepTime = 0.08f;
    /// <summary>
    /// Full turns of the light before it slows onto the prize.
    /// </summary>
    public const int Turns = 2;

    int m_Light = -1;
    bool m_Rolling;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_BuyBtn).onClick = (go) =>
        {
            if (!m_Rolling && Action_RandBuyGift != null)
            {
                Action_RandBuyGift();
            }
        };
    }

    public void initview(SpecialActInfo info)
    {
        m_FreeTimes.text = info.freeTimes.ToString();
        for (int i = 0; i < m_Slots.Length; i++)
        {
            bool has = i < info.itemsToGet.Count;
            m_Slots[i].SetActive(has);
            if (!has)
            {
                continue;
            }
            ItemBase prize = info.itemsToGet[i];
            NGUIUtil.SetUITexturePath(m_Slots[i].transform.Find("icon").GetComponent<UITexture>(), StoreProxy.GetItemIconPath(Singleton<ItemReader>.instance.GetItem((uint)prize.nItemID)));
            m_Slots[i].transform.Find("num").GetComponent<UILabel>().text = "x" + ItemProxy.GetItemQuantityDesc((uint)prize.nItemID, (int)prize.nQuantity);
            UserData.Get(m_Slots[i].transform.Find("icon").gameObject).obj = (uint)prize.nItemID;
        }
    }

    /// <summary>
    /// Lights the slot of the prize won: rolling the light round the ring first when roll, at
    /// once when immediately.
    /// </summary>
    public void SetRand(bool roll, bool immediately, int index)
    {
        StopAllCoroutines();
        m_Rolling = false;
        if (immediately || !roll || m_Slots.Length == 0)
        {
            SetLight(index);
            return;
        }
        StartCoroutine(Roll(index));
    }

    IEnumerator Roll(int index)
    {
        m_Rolling = true;
        int start = m_Light < 0 ? 0 : m_Light;
        int target = ((index % m_Slots.Length) + m_Slots.Length) % m_Slots.Length;
        int steps = Turns * m_Slots.Length + (target - start + m_Slots.Length) % m_Slots.Length;
        for (int i = 1; i <= steps; i++)
        {
            SetLight((start + i) % m_Slots.Length);
            // The light slows over its last turn.
            float slow = i > steps - m_Slots.Length ? (i - (steps - m_Slots.Length)) * 0.02f : 0f;
            yield return new WaitForSeconds(StepTime + slow);
        }
        SetLight(target);
        m_Rolling = false;
        Singleton<RandGiftProxy>.instance.RefreshPage();
    }

    void SetLight(int index)
    {
        m_Light = index;
        for (int i = 0; i < m_Slots.Length; i++)
        {
            m_Slots[i].transform.Find("light").gameObject.SetActive(i == index);
        }
    }
}
