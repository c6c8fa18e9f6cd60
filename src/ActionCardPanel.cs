/*
 * Shows a scrolling list of item cards using a fixed pool of reused card views, plus a row of type
 * buttons tagged with RoomItemGroupType values. The list callback binds each view to a data index
 * in two maps. It then raises Action_ShowCardItem so outside code can call SetCard for that index.
 * Clicks on the mask, cards, type buttons and download icons are passed out through static events.
 */
using UnityEngine;
using sdolib;

using System;

using System.Collections;

using System.Collections.Generic;

public class ActionCardPanel : BaseDialogPanel
{

	public GameObject m_Mask;



	public GameObject m_CardsPrefab;

	public UIWrapContentEx m_CardsList;

	public SimpleToggle m_TopTypeToggle;

	public UITable m_TopTypeTable;



	/// <summary>
	/// View references for one pooled card. index is the data index the view shows now, or -1
	/// before it is first bound.
	/// </summary>
	public class CardItem

	{

		public GameObject root;

		public UILabel name;

		public UISprite trigger;

		public UILabel desc;

		public UITexture icon;

		public UISprite rarity;

		public UITable priceTable;

		public GameObject useObj;

		public GameObject select;

		public GameObject downLoadIcon;

		public UISprite[] moneyTypes = new UISprite[2];

		public UILabel[] moneyValues = new UILabel[2];

		public ItemTipsBridge tips;

		public int index = -1;

	}

	/// <summary>
	/// Number of card views created once and reused. The list starts sized to this count until
	/// ResetCards is called.
	/// </summary>
	private int ms_PoolsCount = 8;

	/// <summary>
	/// Maps each pooled view to its card. m_CardsIndexs maps the data index it shows back to the
	/// view. OnCardItem keeps the two in step.
	/// </summary>
	private Dictionary<GameObject, CardItem> m_Cards = new Dictionary<GameObject, CardItem>();

	private Dictionary<int, GameObject> m_CardsIndexs = new Dictionary<int, GameObject>();



	public static event Action Action_Exit;

	public static event Action<int, int> Action_ShowCardItem;

	public static event Action<int> Action_TriggerCard;

	public static event Action<Hashtable> Action_HintDownLoad;



	public static event Action<RoomItemGroupType> Action_TypeChanged;



	public void InitWidgets()

	{

		// Awake calls this, and m_Inited keeps repeat calls from building a second pool or
		// rebinding handlers.
		if (m_Inited)

		{

			return;

		}



		InitCards();



		UIEventListener.Get(m_Mask).onClick = delegate(GameObject go) {



			ActionCardPanel.Action_Exit();

		};



		InitTopType();



		m_Inited = true;

	}



	private void InitTopType()

	{

		// Walks children named "1", "2" and so on until one is missing, and tags child i+1 with
		// enum value i. For example, "1" becomes 0 and "3" becomes 2. The loop bound only caps the
		// search.
		for (int i = 0; i < 10000; ++i)

		{

			var trans = transform.FindChild("toptype/type/" + (i + 1).ToString());

			if (trans == null)

			{

				break;

			}



			UserData.Get(trans.gameObject).obj = (RoomItemGroupType)i;

		}



		// Converts the clicked button's stored tag back to RoomItemGroupType. Buttons without
		// UserData are ignored.
		m_TopTypeToggle.Init(delegate(GameObject go) {

			var data = go.GetComponent<UserData>();

			if (data == null)

			{

				return;

			}



			if (ActionCardPanel.Action_TypeChanged != null)

			{

				ActionCardPanel.Action_TypeChanged((RoomItemGroupType)(int)data.obj);

			}

		});



		// Gift is selected at init; Start tells it to the listeners, which need to be attached
		// before then.
		SelectTopType(RoomItemGroupType.Gift);

	}



	public void SelectTopType(RoomItemGroupType eType)

	{

		// Uses the enum value as the toggle button index, matching the numbering set in
		// InitTopType.
		m_TopTypeToggle.ToggleButton((int)eType);

	}



	public void SetTopTypeActive(RoomItemGroupType eType, bool active)

	{

		m_TopTypeToggle.SetButtonActive((int)eType, active);

		// Lays the table out again after a button is shown or hidden.
		m_TopTypeTable.Reposition();

	}



	private void InitCards()

	{

		for (int i = 0; i < ms_PoolsCount; ++i)

		{

			var card = CreateCard();

			// Each view is parented under the list object and registered by its root, so
			// OnCardItem can find its card.
			Addchild(card.root, m_CardsList.gameObject);

			m_Cards.Add(card.root, card);

		}



		m_CardsList.SortBasedOnScrollMovement();

		m_CardsList.ResetContent(ms_PoolsCount, true, false);

		m_CardsList.onInitializeItem = this.OnCardItem;

	}



	private void OnCardItem(GameObject go, int realIndex, int rowIndex)

	{

		if (go == null)

		{

			return;

		}



		// Stays -1 when the view is unknown or has never been bound, and listeners receive that
		// value as the previous index.
		int lastIndex = -1;



		if (!m_Cards.ContainsKey(go))

		{

			DebugerLog.LogError("OnCardItem error!!");

		}

		else

		{

			lastIndex = m_Cards[go].index;

		}



		// The old index key is removed while it still points at this view, so SetCard ignores
		// indexes the view no longer holds.
		GameObject oldView;

		if (lastIndex != realIndex && m_CardsIndexs.TryGetValue(lastIndex, out oldView) && oldView == go)

		{

			m_CardsIndexs.Remove(lastIndex);

		}

		// Points the new index at this view, replacing any earlier view mapped to the same index.
		m_CardsIndexs[realIndex] = go;

		m_Cards[go].index = realIndex;



		ActionCardPanel.Action_ShowCardItem(realIndex, lastIndex);

	}



	public void SetCard(int index, uint iItemId, ulong itemInsId, string name, Dictionary<string, string> kGoodsPrices, int count, 

		string icon,  string rarity, bool bHasLocal, bool select)

	{

		// Ignores indexes that no pooled view currently shows, so late data for a scrolled-away
		// card is dropped.
		if (!m_CardsIndexs.ContainsKey(index))

		{

			return;

		}



		if (!m_Cards.ContainsKey(m_CardsIndexs[index]))

		{

			return;

		}



		var card = m_Cards[m_CardsIndexs[index]];


		

		card.name.text = name;



		NGUIUtil.SetUITexturePath(card.icon, icon);



		// Hides every price slot first so a reused view does not keep prices from its last card.
		for (int i = 0; i < card.moneyTypes.Length && i < card.moneyValues.Length; ++i)

		{

			card.moneyTypes[i].gameObject.SetActive(false);

			card.moneyValues[i].gameObject.SetActive(false);

		}



		// Prices show only when count is zero or less. Empty values are skipped without using a
		// slot, and at most two are shown. For example, entries A="", B="10", C="5" fill slot 0
		// with B and slot 1 with C.
		if (kGoodsPrices != null && count <= 0)

		{

			int index_m = 0;

			foreach (var kv in kGoodsPrices)

			{

				if (index_m >= card.moneyTypes.Length)

				{

					break;

				}



				if (string.IsNullOrEmpty(kv.Value))

				{

					continue;

				}



				card.moneyTypes[index_m].gameObject.SetActive(true);

				card.moneyValues[index_m].gameObject.SetActive(true);



				card.moneyTypes[index_m].spriteName = kv.Key;

				// MakePixelPerfect resizes the sprite to its native size. The saved scale is
				// restored afterwards so the icon keeps its layout scale.
				var scale = card.moneyTypes[index_m].transform.localScale;

				card.moneyTypes[index_m].MakePixelPerfect();

				card.moneyTypes[index_m].transform.localScale = scale;



				card.moneyValues[index_m].text = kv.Value;



				++index_m;

			}

		}



		card.desc.text = string.Format("x{0}", count);

		// Owned counts above zero get one fixed color, and zero or less gets another.
		card.desc.color = count > 0 ? GameUtils.IntToColor(0x75B25BFF) : GameUtils.IntToColor(0xED3838FF);

		card.priceTable.Reposition();



		card.useObj.SetActive(count > 0);

		card.select.SetActive(select);



		var carduser = UserData.Get(card.root);

		// A nonzero instance ID marks the tip as a bag item and stores the instance ID. Otherwise
		// the tip gets the item template ID.
		if (itemInsId != 0)

		{

			card.tips.m_BagItem = true;

			carduser.obj = itemInsId;

		}

		else

		{

			card.tips.m_BagItem = false;

			carduser.obj = iItemId;

		}

		

		// The card and trigger click handlers read this index from the root's UserData.
		carduser.datas["index"] = index;

		carduser = UserData.Get(card.trigger.gameObject);



		carduser.obj = index;

		carduser.datas["index"] = index;



		card.downLoadIcon.SetActive(!bHasLocal);



		if (!bHasLocal)

		{

			// The whole datas table, with index and id, is what the download click passes to
			// Action_HintDownLoad.
			var userData = UserData.Get(card.downLoadIcon);

			userData.datas["index"] = index;

			userData.datas["id"] = iItemId;

		}



		// Name and count stay hidden until the card's content is local.
		card.name.gameObject.SetActive(bHasLocal);

		card.desc.gameObject.SetActive(bHasLocal);

	}



	public void ResetCards(int iCount, bool rePos)

	{

		m_CardsList.ResetContent(iCount, rePos, false);

	}



	private CardItem CreateCard()

	{

		CardItem card = new CardItem();

		// Each call makes a new prefab instance. Only InitCards calls it, once per pool slot.
		card.root = UnityEngine.Object.Instantiate(m_CardsPrefab) as GameObject;

		card.tips = card.root.GetComponent<ItemTipsBridge>();



		card.name = card.root.transform.FindChild("name").gameObject.GetComponent<UILabel>();

		card.trigger = card.root.transform.FindChild("trigger").gameObject.GetComponent<UISprite>();

		card.desc = card.root.transform.FindChild("trigger/desc").gameObject.GetComponent<UILabel>();

		card.priceTable = card.root.transform.FindChild("trigger/priceRoot/table").gameObject.GetComponent<UITable>();

		card.useObj = card.root.transform.FindChild("trigger/go").gameObject;

		card.select = card.root.transform.FindChild("select").gameObject;

		card.downLoadIcon = card.root.transform.FindChild("downLoadIcon").gameObject;



		for (int i = 0; i < card.moneyTypes.Length; ++i)

		{

			// Price slots must be children named "1" and "2" under the table, each with a "value"
			// label.
			card.moneyTypes[i] = card.root.transform.FindChild(string.Format("trigger/priceRoot/table/{0}", i + 1)).gameObject.GetComponent<UISprite>();

			card.moneyValues[i] = card.moneyTypes[i].transform.FindChild("value").gameObject.GetComponent<UILabel>(); 

		}



		card.icon = card.root.transform.FindChild("icon").gameObject.GetComponent<UITexture>();

		card.rarity = card.root.transform.FindChild("rarity").gameObject.GetComponent<UISprite>();



		UIEventListener.Get(card.downLoadIcon).onClick = delegate(GameObject go) {



			var userData = go.GetComponent<UserData>();

			if (userData == null)

			{

				return;

			}



			ActionCardPanel.Action_HintDownLoad(userData.datas);

		};



		UIEventListener.Get(card.root).onClick = delegate(GameObject go) {



			var userData = card.root.GetComponent<UserData>();

			if (userData != null)

			{

				// Reads the index from the root's UserData, set by SetCard, so clicks on cards
				// never filled do nothing.
				ActionCardPanel.Action_TriggerCard((int)userData.datas["index"]);

			}

		};



		UIEventListener.Get(card.trigger.gameObject).onClick = delegate(GameObject go) {



			var userData = card.root.GetComponent<UserData>();

			if (userData != null)

			{

				// The trigger also reads the root's UserData rather than its own, so both click
				// areas report the same index.
				ActionCardPanel.Action_TriggerCard((int)userData.datas["index"]);

			}

		};



		return card;

	}



	private void Addchild(GameObject child, GameObject parent)

	{

		Transform trans = child.transform;

		trans.parent = parent.transform;

		trans.localPosition = Vector3.zero;

		trans.localRotation = Quaternion.identity;

		trans.localScale = Vector3.one;

		// Puts the child on the parent's layer as well as resetting its local transform.
		child.layer = parent.layer;

	}



	protected override void Awake()

	{

		base.Awake();

		

		InitWidgets();

	}



	void Start()

	{

		if (ActionCardPanel.Action_TypeChanged != null)
		{
			// Sends the initial Gift selection once listeners attached after Awake are in place.
			ActionCardPanel.Action_TypeChanged(RoomItemGroupType.Gift);
		}

	}



	void Update()

	{

		

	}

}
