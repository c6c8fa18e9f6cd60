using System;
using UnityEngine;

/// <summary>
/// A friend asks the role to give them goods: who asks, their message, the goods (rows that
/// cannot be changed) and what granting costs. The answers go out through the static callbacks,
/// which StoreProxy assigns.
/// </summary>
public class AskForPanel : BaseDialogPanel
{
    public static Action Action_DetailInfo;
    public static Action Action_Reject;
    public static Action Action_Pay;

    /// <summary>
    /// The toggle to ignore further asks from this friend, reported with its new value.
    /// </summary>
    public static Action<bool> Action_Ingore;

    public int m_GoodsPoolCount = 4;
    public GameObject m_GoodsPrefab;
    public UIWrapContentEx m_GoodsList;
    public WrapContentImpl<PayGoodsItem> m_Goods = new WrapContentImpl<PayGoodsItem>();

    public UILabel m_Name;
    public UILabel m_Msg;
    public UILabel m_Price;
    public UILabel m_PayDesc;
    public GameObject m_DetailInfo;
    public GameObject m_Reject;
    public GameObject m_Pay;
    public UIToggle m_Ingore;

    protected override void Awake()
    {
        base.Awake();
        // The rows only show the goods: with no handlers their choices cannot change.
        m_Goods.Init(m_GoodsPoolCount, m_GoodsPrefab, m_GoodsList, item => item.Initxxx(null, null, null, null));
        UIEventListener.Get(m_DetailInfo).onClick = go => Raise(Action_DetailInfo);
        UIEventListener.Get(m_Reject).onClick = go => Raise(Action_Reject);
        UIEventListener.Get(m_Pay).onClick = go => Raise(Action_Pay);
        EventDelegate.Add(m_Ingore.onChange, () =>
        {
            if (Action_Ingore != null)
            {
                Action_Ingore(m_Ingore.value);
            }
        });
    }

    static void Raise(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Who asks, their message, what granting costs and what it is paid with.
    /// </summary>
    public void SetInfo(string name, string msg, string price, string payDesc)
    {
        m_Name.text = name;
        m_Msg.text = msg;
        m_Price.text = price;
        m_PayDesc.text = payDesc;
    }
}
