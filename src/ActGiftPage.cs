using System;
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// A gift page of tiers: one row of prizes for each tier, with the page's texts and the time its
/// prizes can be claimed until; a reached tier is claimed through the page's own Action_Reveive.
/// </summary>
public abstract class ActGiftPage : BaseDialogPanel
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

    readonly List<GameObject> m_Rows = new List<GameObject>();
    readonly List<ActGiftPanel.GiftInfoUI> m_RowViews = new List<ActGiftPanel.GiftInfoUI>();
    List<ActivityInfo> m_Infos = new List<ActivityInfo>();

    /// <summary>
    /// The page class's own Action_Reveive, as it stands now (null: no one listens).
    /// </summary>
    protected abstract Action<int> Reveive { get; }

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

    /// <summary>
    /// A click on the button of a tier that cannot be claimed (nothing by default).
    /// </summary>
    protected virtual void OnUnclaimableRowClick(ActivityInfo info)
    {
    }

    /// <summary>
    /// Raises the callback with the argument, if anyone listens.
    /// </summary>
    protected static void Raise(Action<int> callback, int arg)
    {
        if (callback != null)
        {
            callback(arg);
        }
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
            Raise(Reveive, info.ID);
        }
        else
        {
            OnUnclaimableRowClick(info);
        }
    }
}
