/*
 * Shows one ConfirmGift in a dialog and claims it on OK only when its state is EStateReady.
 * SetInfo keeps the gift and fills the title, description, count, box sprite, button text and gray
 * state. It also rebuilds the prize row from the hidden item prefab. OnOk reads back the kept
 * gift, closes the panel and then runs the gift's callbacks, so SetInfo must run before OK is
 * pressed or OK only closes the panel.
 */
using System.Collections.Generic;
using SDO;
using UnityEngine;

/// <summary>
/// The prize confirm panel (UIPath.DailyActiveConfirmPanel): shows a ConfirmGift and claims it
/// when it is claimable.
/// </summary>
public class DailyConfirmPanel : BaseDialogPanel
{
    public UILabel m_Title;
    public UILabel m_Desc;
    public UILabel m_Num;
    public UISprite m_Box;
    public GameObject m_OkBtn;
    public UILabel m_OkLabel;
    public GameObject m_CloseBtn;
    public UIGrid m_Grid;
    /// <summary>
    /// One prize: an "icon" texture and a "num" label.
    /// </summary>
    public GameObject m_ItemPrefab;

    ConfirmGift m_Info;
    readonly List<GameObject> m_Items = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        // The prefab sits under the panel as a template. Hiding it keeps it out of the grid, and
        // each clone is switched on by itself in SetInfo.
        m_ItemPrefab.SetActive(false);
        UIEventListener.Get(m_OkBtn).onClick = OnOk;
        UIEventListener.Get(m_CloseBtn).onClick = (go) => Close();
    }

    void OnOk(GameObject go)
    {
        // A null gift or any state other than EStateReady (open, got, expired and so on) only
        // closes the panel. A gray button still answers taps but claims nothing.
        if (m_Info == null || m_Info.state != ActivityState.EStateReady)
        {
            Close();
            return;
        }
        // The gift is held in a local because Close runs first; the callbacks then use this copy.
        ConfirmGift info = m_Info;
        Close();
        // CallBackInfo receives the gift's ID and runs before the argument-less CallBack, and
        // either may be null.
        if (info.CallBackInfo != null)
        {
            info.CallBackInfo(info.ID);
        }
        if (info.CallBack != null)
        {
            info.CallBack();
        }
    }

    public void SetInfo(ConfirmGift info)
    {
        m_Info = info;
        m_Title.text = info.ttl;
        m_Desc.text = info.desc;
        m_Num.text = info.num.ToString();
        // For example a gift of type 2 gets the sprite "box2".
        m_Box.spriteName = "box" + info.type;
        if (info.state == ActivityState.EStateReady)
        {
            m_OkLabel.text = Singleton<StringTableReader>.instance.GetItem("GetPrize");
        }
        else if (info.state == ActivityState.EStateGet)
        {
            m_OkLabel.text = Singleton<StringTableReader>.instance.GetItem("HasGetPrize");
        }
        else
        {
            m_OkLabel.text = Singleton<StringTableReader>.instance.GetItem("lack_of");
        }
        // Gray for every state except EStateReady, matching the check in OnOk.
        UIGrayWidget.Get(m_OkBtn).Gray = info.state != ActivityState.EStateReady;

        // Clones from an earlier SetInfo are destroyed so that a reused panel does not stack
        // prizes. A null list leaves the grid empty.
        foreach (GameObject item in m_Items)
        {
            Object.Destroy(item);
        }
        m_Items.Clear();
        if (info.list != null)
        {
            foreach (ItemBase prize in info.list)
            {
                GameObject item = NGUITools.AddChild(m_Grid.gameObject, m_ItemPrefab);
                item.SetActive(true);
                ItemData data = Singleton<ItemReader>.instance.GetItem((uint)prize.nItemID);
                NGUIUtil.SetUITexturePath(item.transform.Find("icon").GetComponent<UITexture>(), StoreProxy.GetItemIconPath(data));
                item.transform.Find("num").GetComponent<UILabel>().text = "x" + ItemProxy.GetItemQuantityDesc((uint)prize.nItemID, (int)prize.nQuantity);
                UserData.Get(item.transform.Find("icon").gameObject).obj = (uint)prize.nItemID;
                m_Items.Add(item);
            }
        }
        m_Grid.Reposition();
    }
}
