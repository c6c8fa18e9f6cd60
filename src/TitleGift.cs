using System;
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The title gift page: one row for each top-up total, whose prize is a title (the badge of the
/// page's title is shown under m_TitleBadge); a reached tier is claimed, and a top-up button.
/// </summary>
public class TitleGift : BaseDialogPanel
{
    public UILabel m_Title;
    public UILabel m_Desc;
    public UILabel m_Time;
    public UITexture logo;
    public UIGrid m_Grid;
    /// <summary>
    /// One tier's row, laid out as ActGiftPanel's rows ("desc", "pro", "receive" with its label,
    /// and a "Scroll View/Grid" of prizes).
    /// </summary>
    public GameObject m_Row;
    public GameObject m_RechangeBtn;
    public GameObject m_TitleBadge;
    GameObject m_TitleInstance;
    /// <summary>
    /// A reached tier's claim, by activity entry id.
    /// </summary>
    public static event Action<int> Action_Reveive;
    /// <summary>
    /// The top-up button (0: top up).
    /// </summary>
    public static event Action<int> Action_Rechange;

    readonly List<GameObject> m_Rows = new List<GameObject>();
    readonly List<ActGiftPanel.GiftInfoUI> m_RowViews = new List<ActGiftPanel.GiftInfoUI>();
    List<ActivityInfo> m_Infos = new List<ActivityInfo>();

    protected override void Awake()
    {
        base.Awake();
        m_Row.SetActive(false);
        UIEventListener.Get(m_RechangeBtn).onClick = (go) =>
        {
            if (Action_Rechange != null)
            {
                Action_Rechange(0);
            }
        };
    }

    /// <summary>
    /// Shows the tiers (one row each, in the order given) with the page's texts and the time its
    /// prizes can be claimed until.
    /// </summary>
    public void initview(List<ActivityInfo> infos, ActivityFrameInfo frame, string title, string desc)
    {
        m_Infos = infos;
        m_Title.text = title;
        m_Desc.text = desc;
        m_Time.text = frame != null ? DateTimeUtils.TimeFormat(frame.PrizeTime, "yyyy-MM-dd HH:mm:ss") : string.Empty;
        while (m_Rows.Count < infos.Count)
        {
            GameObject row = NGUITools.AddChild(m_Grid.gameObject, m_Row);
            ActGiftPanel.GiftInfoUI view = new ActGiftPanel.GiftInfoUI();
            view.Init(row);
            int index = m_Rows.Count;
            UIEventListener.Get(view.btnreceive.gameObject).onClick = (go) => OnRowClick(index);
            m_Rows.Add(row);
            m_RowViews.Add(view);
        }
        for (int i = 0; i < m_Rows.Count; i++)
        {
            bool shown = i < infos.Count;
            m_Rows[i].SetActive(shown);
            if (!shown)
            {
                continue;
            }
            ActVo vo = Singleton<ActConfigTable>.instance.GetItem((uint)infos[i].ID);
            if (vo != null)
            {
                m_Rows[i].transform.Find("receive").GetComponent<UISprite>().enabled = true;
                m_RowViews[i].SetInfo(infos[i], vo);
            }
        }
        m_Grid.Reposition();
    }

    /// <summary>
    /// Shows the badge of the title the page gives (0: none).
    /// </summary>
    public void SetTitle(uint titleId)
    {
        if (m_TitleInstance != null)
        {
            Singleton<TitleProxy>.instance.DeSpawnTitlePrefab(m_TitleInstance);
            m_TitleInstance = null;
        }
        m_TitleInstance = Singleton<TitleProxy>.instance.SpawnTitlePrefab(titleId, m_TitleBadge);
    }

    void OnRowClick(int index)
    {
        if (index >= m_Infos.Count)
        {
            return;
        }
        ActivityInfo info = m_Infos[index];
        if (info.State == ActivityState.ActivityState_CanReceive && Action_Reveive != null)
        {
            Action_Reveive(info.ID);
        }
    }
}
