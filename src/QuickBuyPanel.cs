/*
 * Shows a recycled goods list with add-to-cart, buy and buy-all controls, forwarding each click to
 * static actions assigned elsewhere. InitWidgets builds the pool and close handlers once, guarded
 * by m_Inited. Start calls it too, so an earlier outside call turns Start's call into a no-op.
 */
using UnityEngine;
using System.Collections;
using System;
using SDO;


public class QuickBuyPanel : BaseDialogPanel 
{
	public static Action<Hashtable> Action_ClickRoot;
	public static Action<Hashtable> Action_Cart;
	public static Action<Hashtable> Action_Buy;
    public static Action Action_BuyAll;

	public WrapContentImpl<GoodsItem> m_Goods = new WrapContentImpl<GoodsItem>();
    public int m_GoodsPoolCount;
    public GameObject m_GoodsPrefab;
    public UIWrapContentEx m_GoodsList;
    public GameObject m_Close;
    public GameObject m_BuyAll;

    public void InitWidgets()
    {     
        if (m_Inited)
            return;
        m_Goods.Init(m_GoodsPoolCount, m_GoodsPrefab, m_GoodsList, QuickGoodsItem);
        UIEventListener.Get(m_Close).onClick = go1=>
        {
            Close();
        };
        UIEventListener.Get(m_BuyAll).onClick = go1 =>
        {
            if (Action_BuyAll != null)
                Action_BuyAll();
        };
        m_Inited = true;
    }
    public void SetBuyAble(bool able)
    {
        m_BuyAll.gameObject.SetActive(able);
    }

	/// <summary>
	/// Each handler reads the item's UserData when clicked, so a recycled item sends the data it
	/// currently holds. A click is ignored while its action is null.
	/// </summary>
	void QuickGoodsItem(GoodsItem item)
	{        
		UIEventListener.Get(item.addCart.gameObject).onClick =  go1 =>
        {
            if (Action_Cart != null)
                Action_Cart(UserData.Get(item.root).datas);
        };
		UIEventListener.Get(item.buy.gameObject).onClick =  go1 =>
        {
            if (Action_Buy != null)
                Action_Buy(UserData.Get(item.root).datas);
        };
		UIEventListener.Get(item.root.gameObject).onClick =  go1 =>
        {
            if (Action_ClickRoot != null)
                Action_ClickRoot(UserData.Get(item.root).datas);
        };
    }
	void Start()
	{
		InitWidgets();
	}
}
