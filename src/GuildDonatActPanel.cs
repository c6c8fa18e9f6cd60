using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The guild donation activity page: the prize tiers of the donation (claimed while the rewards
/// are open), the guilds ranked by what they gave, the role's own donation and the dates.
/// </summary>
public class GuildDonatActPanel : BaseDialogPanel
{
    public UILabel ttl;
    public UILabel concent;
    public UILabel title;
    public UILabel lblGetEnd;
    public UILabel lblActEnd;
    public UILabel m_SelfDonate;
    /// <summary>
    /// Shown while the rewards are closed.
    /// </summary>
    public GameObject m_Closed;
    public UIGrid m_TierGrid;
    /// <summary>
    /// One tier's row, laid out as ActGiftPanel's rows.
    /// </summary>
    public GameObject m_TierRow;
    public UIGrid m_GuildGrid;
    /// <summary>
    /// One guild's row: "rank", "name" and "wealth" labels.
    /// </summary>
    public GameObject m_GuildRow;

    readonly List<GameObject> m_TierRows = new List<GameObject>();
    readonly List<ActGiftPanel.GiftInfoUI> m_TierViews = new List<ActGiftPanel.GiftInfoUI>();
    readonly List<GameObject> m_GuildRows = new List<GameObject>();
    List<ActivityInfo> m_Infos = new List<ActivityInfo>();
    bool m_RewardClosed;

    protected override void Awake()
    {
        base.Awake();
        m_TierRow.SetActive(false);
        m_GuildRow.SetActive(false);
    }

    /// <summary>
    /// Shows the tiers (their config rows in lactvo), the guilds in the order given, and whether
    /// the rewards are closed; isReset puts the lists back to their top.
    /// </summary>
    public void initview(List<ActivityInfo> infos, ActivityFrameInfo frame, List<ActVo> lactvo, List<GuildInfo> guilds, bool closed, bool isReset)
    {
        m_Infos = infos;
        m_RewardClosed = closed;
        m_Closed.SetActive(closed);
        while (m_TierRows.Count < infos.Count)
        {
            GameObject row = NGUITools.AddChild(m_TierGrid.gameObject, m_TierRow);
            ActGiftPanel.GiftInfoUI view = new ActGiftPanel.GiftInfoUI();
            view.Init(row);
            int index = m_TierRows.Count;
            UIEventListener.Get(view.btnreceive.gameObject).onClick = (go) => OnTierClick(index);
            m_TierRows.Add(row);
            m_TierViews.Add(view);
        }
        for (int i = 0; i < m_TierRows.Count; i++)
        {
            ActVo vo = i < infos.Count ? lactvo.Find(v => v.ID == (uint)infos[i].ID) : null;
            m_TierRows[i].SetActive(vo != null);
            if (vo == null)
            {
                continue;
            }
            m_TierRows[i].transform.Find("receive").GetComponent<UISprite>().enabled = true;
            m_TierViews[i].SetInfo(infos[i], vo);
            if (closed)
            {
                m_TierViews[i].btnreceive.isEnabled = false;
            }
        }
        while (m_GuildRows.Count < guilds.Count)
        {
            m_GuildRows.Add(NGUITools.AddChild(m_GuildGrid.gameObject, m_GuildRow));
        }
        for (int i = 0; i < m_GuildRows.Count; i++)
        {
            bool shown = i < guilds.Count;
            m_GuildRows[i].SetActive(shown);
            if (!shown)
            {
                continue;
            }
            m_GuildRows[i].transform.Find("rank").GetComponent<UILabel>().text = (i + 1).ToString();
            m_GuildRows[i].transform.Find("name").GetComponent<UILabel>().text = guilds[i].guildName;
            m_GuildRows[i].transform.Find("wealth").GetComponent<UILabel>().text = guilds[i].currWealth.ToString();
        }
        m_TierGrid.Reposition();
        m_GuildGrid.Reposition();
        if (isReset)
        {
            UIScrollView view = m_GuildGrid.GetComponentInParent<UIScrollView>();
            if (view != null)
            {
                view.ResetPosition();
            }
        }
    }

    public void SetActInfo(int endTime, int startTime, string mainttl, string subttl, string desc)
    {
        ttl.text = mainttl;
        concent.text = subttl;
        title.text = desc;
        lblGetEnd.text = DateTimeUtils.TimeFormat(endTime, "yyyy-MM-dd HH:mm:ss");
        lblActEnd.text = DateTimeUtils.TimeFormat(startTime, "yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// The role's donation over the donation the prizes need, e.g. "350/1000".
    /// </summary>
    public void SetActSelfDonate(string donate)
    {
        m_SelfDonate.text = donate;
    }

    void OnTierClick(int index)
    {
        if (m_RewardClosed || index >= m_Infos.Count || m_Infos[index].State != ActivityState.ActivityState_CanReceive)
        {
            return;
        }
        SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<ActProxy>.instance.GetPrizeInfoReq(m_Infos[index].ID));
    }
}
