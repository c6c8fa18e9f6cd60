using System;
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The level gift page: one row of prizes for each role level reached; a reached tier is claimed, a
/// tier to share is shared.
/// </summary>
public class LevelGift : BaseDialogPanel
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

    /// <summary>
    /// A reached tier's claim, by activity entry id.
    /// </summary>
    public static event Action<int> Action_Reveive;
    /// <summary>
    /// A tier that asks something of the player first (a share): its id and the hint of what to do.
    /// </summary>
    public static event Action<int, string> Action_TODO;

    readonly List<GameObject> m_Rows = new List<GameObject>();
    readonly List<ActGiftPanel.GiftInfoUI> m_RowViews = new List<ActGiftPanel.GiftInfoUI>();
    List<ActivityInfo> m_Infos = new List<ActivityInfo>();

    protected override void Awake()
    {
        base.Awake();
        m_Row.SetActive(false);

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

    void OnRowClick(int index)
    {
        if (index >= m_Infos.Count)
        {
            return;
        }
        ActivityInfo info = m_Infos[index];
        if (info.State == ActivityState.ActivityState_CanReceive)
        {
            if (Action_Reveive != null)
            {
                Action_Reveive(info.ID);
            }
        }
        else if (info.State == ActivityState.ActivityState_Share)
        {
            ActVo vo = Singleton<ActConfigTable>.instance.GetItem((uint)info.ID);
            if (Action_TODO != null)
            {
                Action_TODO(info.ID, vo != null ? vo.OptionDesc : string.Empty);
            }
        }
    }
}
