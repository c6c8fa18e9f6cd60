using System;
using System.Collections;
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The slots gift page: a spin (free times a day) rolls the reels, which stop on the digits of
/// the quantity won; then the prize is shown.
/// </summary>
public class TigerGift : BaseDialogPanel
{
    public GameObject m_StartBtn;
    public UILabel m_FreeTimes;
    public UILabel m_TotalGet;
    /// <summary>
    /// The reels, left to right; each shows one digit.
    /// </summary>
    public UILabel[] m_Reels;

    /// <summary>
    /// The spin button: asks for a spin.
    /// </summary>
    public static event Action Action_TigerGift;
    /// <summary>
    /// The reels have stopped on the prize won.
    /// </summary>
    public static event Action<List<ItemBase>> Action_ReceiveTigerGift;

    public const float RollTime = 2f;
    public const float RollStep = 0.05f;

    bool m_Rolling;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_StartBtn).onClick = (go) =>
        {
            if (!m_Rolling && Action_TigerGift != null)
            {
                Action_TigerGift();
            }
        };
    }

    public void initview(SpecialActInfo info)
    {
        foreach (UILabel reel in m_Reels)
        {
            reel.text = "0";
        }
        SetInfo(info.freeTimes, info.TotalGet);
    }

    /// <summary>
    /// The spins left today and the total won so far.
    /// </summary>
    public void SetInfo(int freeTimes, int totalGet)
    {
        m_FreeTimes.text = freeTimes.ToString();
        m_TotalGet.text = totalGet.ToString();
    }

    /// <summary>
    /// Rolls the reels and stops them on the quantity of the first prize.
    /// </summary>
    public void TigerStart(List<ItemBase> prizes)
    {
        StartCoroutine(Roll(prizes));
    }

    IEnumerator Roll(List<ItemBase> prizes)
    {
        m_Rolling = true;
        UIGrayWidget.Get(m_StartBtn).Gray = true;
        for (float t = 0f; t < RollTime; t += RollStep)
        {
            foreach (UILabel reel in m_Reels)
            {
                reel.text = UnityEngine.Random.Range(0, 10).ToString();
            }
            yield return new WaitForSeconds(RollStep);
        }
        uint quantity = prizes.Count > 0 ? prizes[0].nQuantity : 0;
        string digits = quantity.ToString().PadLeft(m_Reels.Length, '0');
        digits = digits.Substring(digits.Length - m_Reels.Length);
        for (int i = 0; i < m_Reels.Length; i++)
        {
            m_Reels[i].text = digits[i].ToString();
        }
        m_Rolling = false;
        UIGrayWidget.Get(m_StartBtn).Gray = false;
        Singleton<TigerGiftProxy>.instance.RefreshPage();
        if (Action_ReceiveTigerGift != null)
        {
            Action_ReceiveTigerGift(prizes);
        }
    }
}
