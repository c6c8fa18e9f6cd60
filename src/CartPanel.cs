/*
 * Shows a shopping cart dialog with a scrolling, pooled list of goods rows, a price total and buy,
 * ask and send buttons, and reports every user action through static callbacks that outside code
 * assigns. On wake it creates five prefab rows and finds the price slots. As the list scrolls, it
 * hands a row to OnGoodsItem, which records the data index that row now shows and asks
 * Action_ShowCartGoods to fill it. The listener is then expected to call SetGood and
 * SetGoodTimeInfo with that same index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using sdolib;

public class CartPanel : BaseDialogPanel
{
	/// <summary>
	/// These callbacks are static, so they are shared by every instance of the panel; each one is
	/// null-checked before use, except Action_Delete's value.
	/// </summary>
	public static Action Action_Exit;
	public static Action<Hashtable> Action_Delete;
	public static Action<int, uint, int> Action_QuantityChange;
	public static Func<int, uint, int, bool> Action_PrevQuantityChange;
	public static Action Action_ShowSend;
	public static Action Action_ShowAsk;
	public static Action Action_Buy;
	public static Action<int, int> Action_ShowCartGoods;
	public static Action<int, int> Action_NumberChanged;
	public static Action<int, Vector3> Action_BegingInput;
	
	public GameObject m_GoodsPrefab;
	public GameObject m_Exit;
	public GameObject m_ShowSend;
	public GameObject m_ShowAsk;
	public GameObject m_Buy;
	public UILabel m_Desc;
	public UIWrapContentEx m_GoodsList;
	public GameObject m_AskSendPos;
	
	public class PriceInfo
	{
		public UISprite moneySprite;
		public UILabel moneyValue;
	}
	/// <summary>
	/// Number of pooled row objects created in InitGoods; the list reuses these five rows for any
	/// number of cart entries.
	/// </summary>
	private int ms_PoolsCount = 5;
	private List<PriceInfo> m_prices = new List<PriceInfo>();
	public class GoodsItem
	{
		public GameObject root;
        public UISprite rarity;
		public UILabel name;
		public UITexture icon;
		public UISprite delete;
		public SimpleToggle times;
		public UITable timeTable;
		public GameObject countRoot;
		public UILabel inputCount;
		public UISprite add;
		public UISprite minus;
		public UISprite inputbk;
        /// <summary>
        /// Data index the row currently shows; -1 until the list first assigns it a position.
        /// </summary>
        public int index = -1;
		
		public UISprite[] moneyTypes = new UISprite[2];
		public UILabel[] moneyValues = new UILabel[2];
		public UISprite[] timeBtn = new UISprite[4];
		public UILabel[] timeDesc = new UILabel[4];
	};
	/// <summary>
	/// Maps each pooled row root to its widgets; it is filled once in InitGoods and never shrinks.
	/// </summary>
	private Dictionary<GameObject, GoodsItem> m_Goods = new Dictionary<GameObject, GoodsItem>();
	/// <summary>
	/// Maps a data index to the row last given that index; entries can go stale when a row is
	/// recycled, so readers also check the row's own index.
	/// </summary>
	private Dictionary<int, GameObject> m_GoodsIndexs = new Dictionary<int, GameObject>();
	
	///////////////////////////////////////////////////////////////////////////
	public void InitWidgets()
	{
		// m_Inited comes from the base panel and makes repeated calls, such as from Awake and from
		// outside code, do nothing after the first.
		if (m_Inited)
			return;
		
		InitGoods();
		
		// Collects price slots money1/value1, money2/value2 and so on until a child or component
		// is missing; for example, three complete pairs give m_prices three entries, and 1000 is
		// only an upper bound.
		for (int i = 0; i < 1000; ++i)
		{
			PriceInfo info = new PriceInfo();
			Transform trans = transform.FindChild(string.Format("bottom/price/money{0}", i + 1));
			if (null == trans)
				break;
			info.moneySprite = trans.gameObject.GetComponent<UISprite>();
			if (null == info.moneySprite)
				break;
			
			trans = transform.FindChild(string.Format("bottom/price/value{0}", i + 1));
			if (null == trans)
				break;
			info.moneyValue = trans.gameObject.GetComponent<UILabel>();
			if (null == info.moneyValue)
				break;
			m_prices.Add(info);
		}
		
		UIEventListener.Get(m_Exit).onClick = (GameObject go) =>
		{
			Close();
		};
		
		UIEventListener.Get(m_Buy).onClick = (GameObject go) =>
		{
			if (null != Action_Buy)
				Action_Buy();
		};
		
		UIEventListener.Get(m_ShowSend).onClick = (GameObject go) =>
		{
			if (null != Action_ShowSend)
				Action_ShowSend();
		};
		
		UIEventListener.Get(m_ShowAsk).onClick = (GameObject go) =>
		{
			if (null != Action_ShowAsk)
				Action_ShowAsk();
		};
		
		m_Inited = true;
	}
	
	public void SetSendActive(bool active)
	{
		m_ShowAsk.SetActive(active);
	}
	
	public void SetAskActive(bool active)
	{
		m_ShowSend.SetActive(active);
	}
	
	public override void Close()
	{
		base.Close();
		
		if (null != Action_Exit)
			Action_Exit();
	}
	
	public Vector3 GetAskSendScreenPos()
	{
		// m_kCamera is supplied by the base panel; the result is in screen pixels, for placing
		// something next to the ask/send anchor.
		return m_kCamera.WorldToScreenPoint(m_AskSendPos.transform.position);
	}
	
	void ResetPrice()
	{
		for (int i = 0; i < m_prices.Count; ++i)
		{
			m_prices[i].moneySprite.gameObject.SetActive(false);
			m_prices[i].moneyValue.gameObject.SetActive(false);
		}
	}
	
	public void SetDesc(string desc)
	{
		m_Desc.text = desc;
	}
	
	/// <summary>
	/// Fills price slots in the dictionary's enumeration order and skips amounts of zero or less,
	/// so {A:100, B:0, C:50} with two slots shows A 100 in slot 0 and C 50 in slot 1; extra
	/// currencies past the last slot are dropped.
	/// </summary>
	public void SetPriceInfo(Dictionary<SDO.AssetType, int> kGoodsPrices)
	{
		// All slots are hidden first, so slots that are not refilled, or all of them when the
		// input is null, stay hidden.
		ResetPrice();
	    
        if (null == kGoodsPrices)
            return;
		
        IEnumerator it = kGoodsPrices.Keys.GetEnumerator();
		int n = 0;
		int index = 0;
		while (it.MoveNext())
		{
			if (index >= m_prices.Count)
				break;
			
			n = kGoodsPrices[(SDO.AssetType)it.Current];
			
			if (n <= 0)
				continue;
			
			 string spriteName = TopMenuUI.GetAssetSpriteName((SDO.AssetType)it.Current);
			
			 m_prices[index].moneySprite.gameObject.SetActive(true);
			 m_prices[index].moneySprite.spriteName = spriteName;
			    	
			 // The local scale is saved and restored around MakePixelPerfect so that only the
			 // sprite's size is adjusted and the layout's scale is kept.
			 Vector3 scale = m_prices[index].moneySprite.transform.localScale;
			 m_prices[index].moneySprite.MakePixelPerfect();
			 m_prices[index].moneySprite.transform.localScale = scale;
			
			 m_prices[index].moneyValue.gameObject.SetActive(true);
			 m_prices[index].moneyValue.text = n.ToString();
			
			++index;
		}
	}
	
	void InitGoods()
	{
		for (int i = 0; i < ms_PoolsCount; i++)
		{
			GoodsItem item = CreateGoods();
			// Rows are named by pool position before the list sorts its children.
			item.root.name = i.ToString();
			m_Goods.Add(item.root, item);
		}
		
		m_GoodsList.SortBasedOnScrollMovement();
		// From here on the list calls OnGoodsItem whenever it places a pooled row at a data
		// position.
		m_GoodsList.onInitializeItem = OnGoodsItem;
	}
	
	void OnGoodsItem(GameObject go, int realIndex, int rowIndex)
	{
		if (null == go)
			return;
			
        int prevIndex = -1;
        if (!m_Goods.ContainsKey(go))
        {
            DebugerLog.LogError("OnGoodsItem error!!");
        }
        else
        {
		    // The previous index lets the listener know which entry this recycled row used to
		    // show; it is -1 on a row's first placement.
		    prevIndex = m_Goods[go].index;
        }
		
		// The forward map is updated before the callback so that SetGood, called from inside
		// Action_ShowCartGoods, can already find this row by realIndex.
		m_GoodsIndexs[realIndex] = go;
		m_Goods[go].index = realIndex;
		
		if (null != Action_ShowCartGoods)
			Action_ShowCartGoods(realIndex, prevIndex);
    }
	
	GoodsItem CreateGoods()
	{
		GoodsItem goods = new GoodsItem();
		
		goods.root = NGUITools.AddChild(m_GoodsList.gameObject, m_GoodsPrefab);
		goods.name = (goods.root.transform.FindChild("name")).gameObject.GetComponent<UILabel>();
		for (int i = 0; i < goods.moneyTypes.Length; i++)
		{
			goods.moneyTypes[i] = (goods.root.transform.FindChild(string.Format("money{0}", i + 1))).gameObject.GetComponent<UISprite>();
			goods.moneyValues[i] = (goods.root.transform.FindChild(string.Format("value{0}", i + 1))).gameObject.GetComponent<UILabel>();
		}
		
		goods.icon = (goods.root.transform.FindChild("icon")).gameObject.GetComponent<UITexture>();
		goods.delete = (goods.root.transform.FindChild("delete")).gameObject.GetComponent<UISprite>();
		goods.times= (goods.root.transform.FindChild("time")).gameObject.GetComponent<SimpleToggle>();
		goods.rarity= (goods.root.transform.FindChild("rarity")).gameObject.GetComponent<UISprite>();
		
		for (int i = 0; i < goods.timeBtn.Length && i < goods.timeDesc.Length; i++)
		{
			// Each time toggle has children named "0" to "3", each with a "value" label; four
			// buttons and four labels are filled pairwise.
			goods.timeBtn[i] = goods.times.transform.FindChild(i.ToString()).GetComponent<UISprite>();
			goods.timeDesc[i] = goods.times.transform.FindChild(i.ToString() + "/value").GetComponent<UILabel>();
		}
		
		goods.timeTable = (goods.root.transform.FindChild("time")).gameObject.GetComponent<UITable>();
		// On a time choice, the toggle's own UserData holds the item id set by SetGood, and the
		// clicked button's UserData holds the quantity set by SetGoodTimeInfo; both are unboxed to
		// the same types they were stored as.
		goods.times.Init((GameObject go) => 
		{
			UserData userData = goods.times.GetComponent<UserData>();
			if (userData == null)
				return;
			UserData data = go.GetComponent<UserData>();
			if (null == data)
				return;
			
			uint iTimeTableID = (uint)userData.obj;
			int index = (int)data.obj;
			
			if (null != Action_QuantityChange)
				Action_QuantityChange(goods.index, iTimeTableID, index);
		});
		// Runs before a toggle changes and passes on the listener's answer; it returns false when
		// the data is missing or no listener is set.
		goods.times.onPrevToggleEvent = (GameObject go) => 
		{
			UserData userData = goods.times.GetComponent<UserData>();
			if (userData == null)
				return false;
			UserData data = go.GetComponent<UserData>();
			if (null == data)
				return false;

			uint iTimeTableID = (uint)userData.obj;
			int index = (int)data.obj;
			
			if (null != Action_PrevQuantityChange)
				return Action_PrevQuantityChange(goods.index, iTimeTableID, index);
			return false;
		};
		
		goods.countRoot = goods.root.transform.FindChild("count").gameObject;
		goods.inputCount = goods.countRoot.transform.FindChild("inputbk/count").GetComponent<UILabel>();
		goods.add = goods.countRoot.transform.FindChild("add").gameObject.GetComponent<UISprite>();
		goods.minus = goods.countRoot.transform.FindChild("minus").gameObject.GetComponent<UISprite>();
		goods.inputbk = goods.countRoot.transform.FindChild("inputbk").gameObject.GetComponent<UISprite>();
		
		// The row's index is read at click time rather than captured, because the pooled row may
		// have been moved to another entry since it was created.
		UIEventListener.Get(goods.add.gameObject).onClick = (go1) => 
		{
			if (m_Goods.ContainsKey(goods.root))
			{
				if (null != Action_NumberChanged)
					Action_NumberChanged(m_Goods[goods.root].index, 1);
			}
		};
		UIEventListener.Get(goods.minus.gameObject).onClick = (go1) => 
		{
			if (m_Goods.ContainsKey(goods.root))
			{
				if (null != Action_NumberChanged)
					Action_NumberChanged(m_Goods[goods.root].index, -1);
			}
		};
		UIEventListener.Get(goods.inputbk.gameObject).onClick = (go1) => 
		{
			if (m_Goods.ContainsKey(goods.root))
			{
				// The click position is converted into this panel's local space so the listener
				// can place an input box next to the clicked field.
				Vector3 kLocalPos = transform.InverseTransformPoint(go1.transform.position);
				if (null != Action_BegingInput)
					Action_BegingInput(m_Goods[goods.root].index, kLocalPos);
			}
		};
		// SetGood writes "index" and "id" into this UserData's datas, and the delete click hands
		// that hashtable to Action_Delete.
		goods.delete.gameObject.AddComponent<UserData>();
		UIEventListener.Get(goods.delete.gameObject).onClick = (GameObject go) =>
		{
			UserData data= go.GetComponent<UserData>();
			if (data != null && Action_Delete != null)
					Action_Delete(data.datas);
		};
		
		return goods;
	}
	
	public float goodsBarValue
	{
		get { return m_GoodsList.barValue; }
		set { m_GoodsList.barValue = value; }
	}
	
	public void ResetGoods(int iCount, bool rePos, bool recoreBar)
	{
		m_GoodsList.ResetContent(iCount, rePos, recoreBar);
	}
	
	/// <summary>
	/// Applies up to four time options to the row showing entry i; if no row currently shows i, it
	/// does nothing.
	/// </summary>
	public void SetGoodTimeInfo(int i, int[] times, string[] descs, bool[] grays)
	{
		if (!m_GoodsIndexs.ContainsKey(i))
			return;
		
		// Rejects a stale map entry whose row has since been recycled to a different index.
		if (!m_Goods.ContainsKey(m_GoodsIndexs[i]) || m_Goods[m_GoodsIndexs[i]].index != i)
			return;
		
		GoodsItem item = m_Goods[m_GoodsIndexs[i]];
		
		for (int n = 0; n < times.Length && n < item.timeBtn.Length; n++)
		{
			// The value stored here is read back as the quantity in the toggle callbacks set up in
			// CreateGoods.
			UserData.Get(item.timeBtn[n].gameObject).obj = times[n];
		}
		for (int n = 0; n < descs.Length && n < item.timeDesc.Length; n++)
		{
			item.timeDesc[n].text = descs[n];
		}
		
		int iCount = 0;
		for (int n = 0; n < grays.Length && n < item.timeBtn.Length; n++)
		{
			if (!grays[n]) iCount++;
			// A greyed option is hidden rather than dimmed, and only visible options are counted
			// for spacing.
			item.timeBtn[n].gameObject.SetActive(!grays[n]);
		}
		// With four visible options the padding tightens to 3; three or fewer get 10. Reposition
		// then lays the table out again.
		if (iCount > 3)
		{
			item.timeTable.padding.x = 3;
		}
		else
		{
			item.timeTable.padding.x = 10;
		}
		item.timeTable.Reposition();
	}

    public void SetGood(int i, uint iItemId, string name, string rarity, string icon, Dictionary<SDO.AssetType, int> kGoodsPrices, bool bTimeItem, int iSelectedQuantity, bool bSelectable)
	{
        if (!m_GoodsIndexs.ContainsKey(i))
            return;

        if (!m_Goods.ContainsKey(m_GoodsIndexs[i]) || m_Goods[m_GoodsIndexs[i]].index != i)
            return;
		
		GoodsItem item = m_Goods[m_GoodsIndexs[i]];
		item.name.text = name;
		
		NGUIUtil.SetUITexturePath(item.icon, icon);

        // Both price slots are hidden before refilling. Unlike SetPriceInfo, zero amounts are
        // still shown here, and at most two currencies fit.
        for (int n = 0; n < item.moneyTypes.Length && n < item.moneyValues.Length; n++)
		{
			(item.moneyTypes[n]).gameObject.SetActive(false);
			(item.moneyValues[n]).gameObject.SetActive(false);
		}
		
			
		if (null != kGoodsPrices)
		{
            int index = 0;
            IEnumerator it = kGoodsPrices.Keys.GetEnumerator();
		    while (it.MoveNext())
            {
                if (index >= item.moneyTypes.Length)
                    break;

                string spriteName = TopMenuUI.GetAssetSpriteName((SDO.AssetType)it.Current);
		
			    (item.moneyTypes[index]).gameObject.SetActive(true);
			    (item.moneyValues[index]).gameObject.SetActive(true);
		
			    item.moneyTypes[index].spriteName = spriteName;
			    	
			    Vector3 scale = item.moneyTypes[index].transform.localScale;
			    item.moneyTypes[index].MakePixelPerfect();
			    item.moneyTypes[index].transform.localScale = scale;
		
			    item.moneyValues[index].text = kGoodsPrices[(SDO.AssetType)it.Current].ToString();

                ++index;
			}
		}
		
		// A time item shows the duration toggle, and any other item shows the add/minus count
		// controls.
		item.countRoot.SetActive(!bTimeItem);
		item.times.gameObject.SetActive(bTimeItem);
		if (bTimeItem)
		{
			item.times.ToggleButton(iSelectedQuantity); 
			// This id is read back in the toggle callbacks as the time table id.
			UserData.Get(item.times.gameObject).obj = iItemId;
			item.times.m_bSelectable = bSelectable;
		}
		else
		{
			item.inputCount.text = iSelectedQuantity.ToString();
		}
       
		// These lines switch only the sprite components on or off; the GameObjects stay active.
		item.add.enabled = bSelectable;
		item.minus.enabled = bSelectable;
		item.inputbk.enabled = bSelectable;
		
		UserData data= item.delete.gameObject.GetComponent<UserData>();
		// This records the data index and item id that Action_Delete receives when the row's
		// delete button is clicked.
		data.datas["index"] = i;
		data.datas["id"] = iItemId;
		
        item.rarity.spriteName = rarity;
        data = UserData.Get(item.rarity.gameObject);
        data.obj = iItemId;
	}

	///////////////////////////////////////////////////////////////////////////
    protected override void Awake()
	{
		base.Awake();
		// Widgets are wired once here; the guard in InitWidgets ignores later calls.
		InitWidgets();
	}
	
	void Start()
	{
	}

	void Update()
	{
	}
}
