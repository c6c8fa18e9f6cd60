/*
 * Shows an item tooltip dialog with an item header, attributes, style bars, tag labels, prices, a
 * quantity or duration selector, and one of three button layouts. InitWidgets runs once from
 * Awake. It looks up child widgets by fixed paths and wires their clicks to the static Action_
 * callbacks. The owner then fills the panel through the Set methods. A button click is routed, by
 * the index and layout stored in the button's UserData, to the action that SetPanelState last
 * stored for that position.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemTipsPanel : BaseDialogPanel
{

  public class Item
  {
    public Transform root;
    public UILabel name;
    public UISprite rarity;
    public UITexture icon;
    public UILabel rank;
    public UILabel itemDesc;
    public UILabel rarityDesc;
    public UILabel lv;
  }

  public class ItemLabel
  {
    public UISprite bg;
    public UILabel label;
  }

  public class PriceInfo
  {
    public UISprite moneySprite;
    public UILabel moneyValue;
  }
  /// <summary>
  /// These callbacks are static, so every instance of the panel raises the same handlers.
  /// </summary>
  public static System.Action Action_Exit;

  public static System.Action<int> Action_TimeChanged;

  /// <summary>
  /// Receives +1 from the add button and -1 from the minus button on each repeat, and its result is
  /// returned to the repeat button; with no handler the repeat button gets false.
  /// </summary>
  public static System.Func<int, bool> Action_CountChanged;

  public static System.Action<Vector3> Action_BegingInputCount;

  public UISprite m_RootSprite;

  /// <summary>
  /// The root sprite's size as captured in InitWidgets before any resize, so the original size
  /// stays known after SetRootSpriteSize changes the width.
  /// </summary>
  [HideInInspector]
  public Vector2 m_RootSpriteSize;

  public GameObject m_Exit;

  public UISprite m_Button_1;
  public UILabel m_Button_Label_1;
  public UILabel m_Button_lock_1;  //　锁等级;
  public UISprite m_Button_2_1;
  public UILabel m_Button_Label_2_1;
  public UILabel m_Button_lock_2_1;
  public UISprite m_Button_2_2;
  public UILabel m_Button_Label_2_2;
  public UILabel m_Button_lock_2_2;
  public UISprite m_Button_3_1;
  public UILabel m_Button_Label_3_1;
  public UILabel m_Button_lock_3_1;
  public UISprite m_Button_3_2;
  public UILabel m_Button_Label_3_2;
  public UILabel m_Button_lock_3_2;
  public UISprite m_Button_3_3;
  public UILabel m_Button_Label_3_3;
  public UILabel m_Button_lock_3_3;

  /// <summary>
  /// These four dictionaries are keyed by layout and hold parallel lists, where position i is the
  /// i-th button of that layout: one button for Button_1, two for Button_2 and three for Button_3.
  /// </summary>
  private Dictionary<TipsPanelState, List<UISprite>> m_Buttons = new Dictionary<TipsPanelState, List<UISprite>>();
  private Dictionary<TipsPanelState, List<UILabel>> m_ButtonLabels = new Dictionary<TipsPanelState, List<UILabel>>();
  private Dictionary<TipsPanelState, List<UILabel>> m_ButtonLocks = new Dictionary<TipsPanelState, List<UILabel>>();
  private Dictionary<TipsPanelState, List<System.Action>> m_ButtonActions = new Dictionary<TipsPanelState, List<System.Action>>();

  public SimpleToggle m_TimeToggle;
  /// <summary>
  /// The four duration slots that InitQuantity finds, indexed 0 to 3.
  /// </summary>
  private UILabel[] m_TimeValue = new UILabel[4];
  private GameObject[] m_TimeRoot = new GameObject[4];
  public UITable m_TimeTable;

  public GameObject m_CountRoot;
  public UILabel m_Count;
  public GameObject m_add;
  public GameObject m_mius;
  public GameObject m_inputbk;

  /// <summary>
  /// The item area's size as captured in InitWidgets.
  /// </summary>
  [HideInInspector]
  public Vector2 m_ItemAreaSize;
  public UIWidget m_ItemArea;
  public GameObject m_CustomTipsArea;
  public GameObject m_BoxItemsArea;
  private Item m_Item = new Item();
  public UILabel[] m_Attributes;
  public UISlider[] m_StyleBars;
  public ItemTipsBridge m_ItemTipsBridge;
  public GameObject m_LabelRoot;
  private List<ItemLabel> m_Labels = new List<ItemLabel>();
  public UILabel m_MoneyTag;
  private List<PriceInfo> m_prices = new List<PriceInfo>();

  public int m_BoxItemPoolsCount;

  public GameObject m_BoxItemPrefab;
  public UIWrapContentEx m_BoxItemList;
  public WrapContentImpl<BoxItem> m_BoxItems = new WrapContentImpl<BoxItem>();

  public UILabel[] m_StyleDescs;
  public UILabel m_GetGain;

  public GameObject m_AskSendPos;

  public void InitWidgets()
  {
    // The guard is needed because the dictionary Add calls below throw on a duplicate key if setup
    // runs a second time.
    if (m_Inited)
    {
      return;
    }

    m_RootSpriteSize = m_RootSprite.localSize;
    m_ItemAreaSize = m_ItemArea.localSize;

    UIEventListener.Get(m_Exit).onClick = delegate(GameObject go)
    {
      if (Action_Exit != null)
      {
        Action_Exit();
      }
    };

    // Each button stores its layout and position in UserData. Each action list starts as null
    // placeholders, so SetPanelState can overwrite actions by position and a button whose action
    // is unset does nothing when clicked.
    m_Buttons.Add(TipsPanelState.Button_1, new List<UISprite>());
    m_Buttons[TipsPanelState.Button_1].Add(m_Button_1);
    UserData.Get(m_Button_1.gameObject).datas.Add("index", 0);
    UserData.Get(m_Button_1.gameObject).datas.Add("state", TipsPanelState.Button_1);
    m_ButtonLabels.Add(TipsPanelState.Button_1, new List<UILabel>());
    m_ButtonLabels[TipsPanelState.Button_1].Add(m_Button_Label_1);
    m_ButtonLocks.Add(TipsPanelState.Button_1, new List<UILabel>());
    m_ButtonLocks[TipsPanelState.Button_1].Add(m_Button_lock_1);
    m_ButtonActions.Add(TipsPanelState.Button_1, new List<System.Action>());
    m_ButtonActions[TipsPanelState.Button_1].Add(null);

    m_Buttons.Add(TipsPanelState.Button_2, new List<UISprite>());
    m_Buttons[TipsPanelState.Button_2].Add(m_Button_2_1);
    m_Buttons[TipsPanelState.Button_2].Add(m_Button_2_2);
    UserData.Get(m_Button_2_1.gameObject).datas.Add("index", 0);
    UserData.Get(m_Button_2_1.gameObject).datas.Add("state", TipsPanelState.Button_2);
    UserData.Get(m_Button_2_2.gameObject).datas.Add("index", 1);
    UserData.Get(m_Button_2_2.gameObject).datas.Add("state", TipsPanelState.Button_2);
    m_ButtonLabels.Add(TipsPanelState.Button_2, new List<UILabel>());
    m_ButtonLabels[TipsPanelState.Button_2].Add(m_Button_Label_2_1);
    m_ButtonLabels[TipsPanelState.Button_2].Add(m_Button_Label_2_2);
    m_ButtonLocks.Add(TipsPanelState.Button_2, new List<UILabel>());
    m_ButtonLocks[TipsPanelState.Button_2].Add(m_Button_lock_2_1);
    m_ButtonLocks[TipsPanelState.Button_2].Add(m_Button_lock_2_2);
    m_ButtonActions.Add(TipsPanelState.Button_2, new List<System.Action>());
    m_ButtonActions[TipsPanelState.Button_2].Add(null);
    m_ButtonActions[TipsPanelState.Button_2].Add(null);

    m_Buttons.Add(TipsPanelState.Button_3, new List<UISprite>());
    m_Buttons[TipsPanelState.Button_3].Add(m_Button_3_1);
    m_Buttons[TipsPanelState.Button_3].Add(m_Button_3_2);
    m_Buttons[TipsPanelState.Button_3].Add(m_Button_3_3);
    UserData.Get(m_Button_3_1.gameObject).datas.Add("index", 0);
    UserData.Get(m_Button_3_1.gameObject).datas.Add("state", TipsPanelState.Button_3);
    UserData.Get(m_Button_3_2.gameObject).datas.Add("index", 1);
    UserData.Get(m_Button_3_2.gameObject).datas.Add("state", TipsPanelState.Button_3);
    UserData.Get(m_Button_3_3.gameObject).datas.Add("index", 2);
    UserData.Get(m_Button_3_3.gameObject).datas.Add("state", TipsPanelState.Button_3);
    m_ButtonLabels.Add(TipsPanelState.Button_3, new List<UILabel>());
    m_ButtonLabels[TipsPanelState.Button_3].Add(m_Button_Label_3_1);
    m_ButtonLabels[TipsPanelState.Button_3].Add(m_Button_Label_3_2);
    m_ButtonLabels[TipsPanelState.Button_3].Add(m_Button_Label_3_3);
    m_ButtonLocks.Add(TipsPanelState.Button_3, new List<UILabel>());
    m_ButtonLocks[TipsPanelState.Button_3].Add(m_Button_lock_3_1);
    m_ButtonLocks[TipsPanelState.Button_3].Add(m_Button_lock_3_2);
    m_ButtonLocks[TipsPanelState.Button_3].Add(m_Button_lock_3_3);
    m_ButtonActions.Add(TipsPanelState.Button_3, new List<System.Action>());
    m_ButtonActions[TipsPanelState.Button_3].Add(null);
    m_ButtonActions[TipsPanelState.Button_3].Add(null);
    m_ButtonActions[TipsPanelState.Button_3].Add(null);

    foreach (KeyValuePair<TipsPanelState, List<UISprite>> pair in m_Buttons)
    {
      for (int i = 0; i < pair.Value.Count; i ++)
      {
        // The handler reads index and state from the clicked object instead of capturing the loop
        // variables, so one body serves every button in every layout.
        UIEventListener.Get(pair.Value[i].gameObject).onClick = delegate(GameObject go)
        {
          int index = (int)UserData.Get(go).datas["index"];
          TipsPanelState state = (TipsPanelState)(int)(UserData.Get(go).datas["state"]);
          if (m_ButtonActions.ContainsKey(state))
          {
            List<System.Action> actions = m_ButtonActions[state];
            System.Action action = actions[index];
            if(action != null)
            {
              action();
            }
          }
        };
      }
    }

    // 设置添加数量Repeat
    RepeatButton.Get(m_add).onRepeat = delegate(GameObject go)
    {
      if (Action_CountChanged != null)
      {
        return Action_CountChanged(1);
      }

      return false;
    };
    RepeatButton.Get(m_mius).onRepeat = delegate(GameObject go)
    {
      if (Action_CountChanged != null)
      {
        return Action_CountChanged(-1);
      }

      return false;
    };

    // On a click, the input background's position is converted into this panel's local space and
    // passed to Action_BegingInputCount.
    UIEventListener.Get(m_inputbk).onClick = delegate(GameObject go1)
    {
      // 弹出输入界面
      Vector3 wordPos = this.transform.InverseTransformPoint(go1.transform.position);
      if (Action_BegingInputCount != null)
      {
        Action_BegingInputCount(wordPos);
      }
    };

    InitQuantity();
    InitItem();
    InitLabels();
    InitPrices();
    // The box item list is pooled with m_BoxItemPoolsCount instances of m_BoxItemPrefab.
    m_BoxItems.Init(m_BoxItemPoolsCount, m_BoxItemPrefab, m_BoxItemList, null, true);

    m_Inited = true;
  }

  private void InitPrices()
  {
    // Price slots are the pairs money1/value1, money2/value2 and so on under
    // root/itemarea/itemroot. The search stops at the first pair that lacks either object or its
    // component, so the slot count follows the prefab.
    for (int i = 0; i < 1000; ++i)
    {
      PriceInfo pInfo = new PriceInfo();
      Transform root = transform.FindChild(string.Format("root/itemarea/itemroot/money{0}", (i + 1)));
      if (root == null)
      {
        break;
      }

      pInfo.moneySprite = root.gameObject.GetComponent<UISprite>();
      if (pInfo.moneySprite == null)
      {
        break;
      }

      root = transform.FindChild(string.Format("root/itemarea/itemroot/value{0}", (i + 1)));
      if (root == null)
      {
        break;
      }
      
      pInfo.moneyValue = root.gameObject.GetComponent<UILabel>();
      if (pInfo.moneyValue == null)
      {
        break;
      }

      m_prices.Add(pInfo);
    }
  }

  private void ResetPrice()
  {
    for (int i = 0; i < m_prices.Count; ++i)
    {
      m_prices[i].moneySprite.gameObject.SetActive(false);
      m_prices[i].moneyValue.gameObject.SetActive(false);
    }
    m_MoneyTag.gameObject.SetActive(false);
  }

  public Vector3 GetAskSendScreenPos()
  {
    // m_KCamera converts the anchor's world position into screen coordinates.
    return m_kCamera.WorldToScreenPoint(m_AskSendPos.transform.position);
  }

  public void SetMoneyTagValue(string value)
  {
    m_MoneyTag.text = value;
  }

  public void SetPriceInfo(Dictionary<SDO.AssetType, int> kGoodsPrices)
  {
    // Everything is hidden first, so a null or empty price set leaves no prices and no money tag.
    ResetPrice();
    if (kGoodsPrices == null || kGoodsPrices.Count == 0)
    {
      return;
    }

    m_MoneyTag.gameObject.SetActive(true);
    
    int i = 0;
    foreach (KeyValuePair<SDO.AssetType, int> kPair in kGoodsPrices)
    {
      if (i >= m_prices.Count)
      {
        break;
      }

      // A price of zero or less is skipped without using a slot, and slots fill in dictionary
      // enumeration order. For example, {A:100, B:0, C:50} puts A and 100 in slot 0 and C and 50
      // in slot 1. Entries beyond the slot count are dropped, and the money tag stays visible even
      // if every price is skipped.
      if (kPair.Value <= 0)
      {
        continue;
      }

      string icon = TopMenuUI.GetAssetSpriteName(kPair.Key);
      m_prices[i].moneySprite.gameObject.SetActive(true);
      m_prices[i].moneySprite.spriteName = icon;
      // MakePixelPerfect resizes the sprite to its native size and can also reset the transform's
      // scale, so the scale is saved and restored to keep only the size change.
      Vector3 scale = m_prices[i].moneySprite.transform.localScale;
      m_prices[i].moneySprite.MakePixelPerfect();
      m_prices[i].moneySprite.transform.localScale = scale;
      m_prices[i].moneyValue.gameObject.SetActive(true);
      m_prices[i].moneyValue.text = kPair.Value.ToString();
      i ++;
    }
  }

  /// <summary>
  /// Shows only the buttons of layout eSate and hides the other layouts. Actions, labels and gray
  /// flags are copied by position, up to the shorter of the given list and the layout's button
  /// list. Positions that are not covered, and any null list, keep their earlier values.
  /// </summary>
  public void SetPanelState(TipsPanelState eSate, List<System.Action> actions, List<string> labels, List<bool> grays, List<string> lockInfos = null)
  {
    foreach (KeyValuePair<TipsPanelState, List<UISprite>> pair in m_Buttons)
    {
      foreach (UISprite sprite in pair.Value)
      {
        sprite.gameObject.SetActive(eSate == pair.Key);
      }
    }

    if (m_ButtonActions.ContainsKey(eSate)&& actions != null)
    {
      List<System.Action> actionsLoc = m_ButtonActions[eSate];
      for (int i = 0; i < actions.Count && i < actionsLoc.Count; ++i)
      {
        actionsLoc[i] = actions[i];
      }
    }

    if (m_ButtonLabels.ContainsKey(eSate) && labels != null)
    {
      List<UILabel> lbls = m_ButtonLabels[eSate];
      for(int i = 0; i < labels.Count && i < lbls.Count; ++ i)
      {
        lbls[i].text = labels[i];
        // A null or empty label hides its text, and the parent table is repositioned so the
        // remaining widgets close the gap.
        lbls[i].gameObject.SetActive(!string.IsNullOrEmpty(labels[i]));
        UITable table = lbls[i].gameObject.GetComponentInParent<UITable>();
        if (table != null)
        {
          table.Reposition();
        }
      }
    }

    if (m_ButtonLocks.ContainsKey(eSate))
    {
      List<UILabel> lbls = m_ButtonLocks[eSate];
      // A null lockInfos hides every lock label in the layout, while a list updates only the
      // positions it covers.
      if (lockInfos == null)
      {
        for(int i = 0; i < lbls.Count; ++ i)
        {
          lbls[i].gameObject.SetActive(false);
          UITable table = lbls[i].gameObject.GetComponentInParent<UITable>();
          if (table != null)
          {
            table.Reposition();
          }
        }
      }
      else
      {
        for(int i = 0; i < lockInfos.Count && i < lbls.Count; ++ i)
        {
          lbls[i].text = lockInfos[i];
          lbls[i].gameObject.SetActive(!string.IsNullOrEmpty(lockInfos[i]));
          UITable table = lbls[i].gameObject.GetComponentInParent<UITable>();
          if (table != null)
          {
            table.Reposition();
          }
        }
      }
    }

    if (m_Buttons.ContainsKey(eSate) && grays != null)
    {
      List<UISprite> sps = m_Buttons[eSate];
      for (int i = 0; i < grays.Count && i < sps.Count; ++ i)
      {
        // UIGrayWidget.Get is used here because the button sprites have no stored gray component.
        UIGrayWidget.Get(sps[i].gameObject).Gray = grays[i];
      }
    }
  }

  public void SetTimeSelectable(bool able)
  {
    m_TimeToggle.m_bSelectable = able;
  }

  public void SetGoodTimeInfo(int index, string time)
  {
    // An out-of-range index is ignored; the valid indices are 0 to 3.
    if (index < 0 || index >= m_TimeValue.Length)
    {
      return;
    }
    
    m_TimeValue[index].text = time;
  }

  public void SetTimeRootActive(int index, bool active)
  {
    if (index < 0 || index >= m_TimeRoot.Length)
    {
      return;
    }
    m_TimeRoot[index].gameObject.SetActive(active);
    // The table is repositioned so the visible duration slots pack together after a slot is shown
    // or hidden.
    m_TimeTable.Reposition();
  }

  public void SetTimeTablePaddingX(int x)
  {
    m_TimeTable.padding.x = x;
  }

  public void SetRootSpriteSize(Vector2 size)
  {
    // Only the width is applied; size.y is ignored.
    m_RootSprite.width = (int)size.x;
  }

  public void SetCustomTipsActive(bool active)
  {
    m_CustomTipsArea.SetActive(active);
  }

  public void SetBoxItemActive(bool active)
  {
    m_BoxItemsArea.SetActive(active);
  }

  public void SetGetGain(string desc)
  {
    m_GetGain.text = desc;
  }

  private void InitQuantity()
  {
    // Each duration slot's UserData.obj holds its position, set in the loop below before any click
    // can happen. The toggle callback passes that position to Action_TimeChanged, and a slot
    // without UserData raises nothing.
    m_TimeToggle.Init(delegate(GameObject go)
    {
      
      UserData data = go.GetComponent<UserData>();
      if (data == null)
      {
        return;
      }
      
      if (Action_TimeChanged != null)
      {
        Action_TimeChanged((int)data.obj);
      }
    });

    for (int i = 0; i < m_TimeRoot.Length; ++i)
    {
      // The duration slots are children named "0" to "3" under root/itemarea/time, and each has a
      // "value" label.
      m_TimeRoot[i] = transform.FindChild("root/itemarea/time/" + i.ToString()).gameObject;
      m_TimeValue[i] = m_TimeRoot[i].transform.FindChild("value").GetComponent<UILabel>();
      UserData.Get(m_TimeRoot[i]).obj = i;
    }
  }
  
  private void InitItem()
  {
    // The header widgets share the root/itemarea/itemroot object with the price slots that
    // InitPrices finds.
    m_Item.root = transform.FindChild("root/itemarea/itemroot");
    m_Item.name = m_Item.root.FindChild("name").GetComponent<UILabel>();
    m_Item.icon = m_Item.root.FindChild("icon").GetComponent<UITexture>();
    m_Item.rarity = m_Item.root.FindChild("rarity").GetComponent<UISprite>();
    m_Item.itemDesc = m_Item.root.FindChild("desc").GetComponent<UILabel>();
    m_Item.rarityDesc = m_Item.root.FindChild("raritydesc").GetComponent<UILabel>();
    m_Item.rank = m_Item.root.FindChild("rank").GetComponent<UILabel>();
    m_Item.lv = m_Item.root.FindChild("lv").GetComponent<UILabel>();
  }

  private void InitLabels()
  {
    // Tag slots are children named "1", "2" and so on under m_LabelRoot. Each is a sprite
    // background with a "Label" child, and the search stops at the first gap.
    for (int i = 0; i < 1000; ++i)
    {
      Transform tt = m_LabelRoot.transform.FindChild((i+1).ToString());
      if (tt == null)
      {
        break;
      }

      ItemLabel iL = new ItemLabel();
      iL.bg = tt.GetComponent<UISprite>();
      iL.label = iL.bg.gameObject.transform.FindChild("Label").GetComponent<UILabel>();
      m_Labels.Add(iL);
    }
  }

  public void SetLabelInfo(int index, bool active, string labelValue)
  {
    // index is zero-based, so index 0 is the child named "1"; an out-of-range index is ignored.
    if (index < 0 || index >= m_Labels.Count)
    {
      return;
    }
    
    m_Labels[index].bg.gameObject.SetActive(active);
    m_Labels[index].label.text = labelValue;
  }

  public void ResetLabels()
  {
    for (int i = 0; i < m_Labels.Count; ++i)
    {
      // Only the backgrounds are hidden; the texts stay until the next SetLabelInfo overwrites
      // them.
      m_Labels[i].bg.gameObject.SetActive(false);
    }
  }

  public void SetTimeItem(bool bTimeItem)
  {
    // Here the count and duration selectors exclude each other, while SetQuantityActive shows or
    // hides both together.
    m_CountRoot.SetActive(!bTimeItem);
    m_TimeToggle.gameObject.SetActive(bTimeItem);
  }

  public void SetQuantityActive(bool active)
  {
    m_CountRoot.SetActive(active);
    m_TimeToggle.gameObject.SetActive(active);
  }

  public void SetTimeIndex(int iSelectQuantity)
  {
    m_TimeToggle.ToggleButton(iSelectQuantity);
  }

  /// <summary>
  /// Shows an owned item. Its ulong instance id goes into the rarity sprite's UserData and the
  /// bridge is flagged as a bag item.
  /// </summary>
  public void SetInsItem(ulong iItemInsId, int iItemId, string name, string icon, string raritySprite, string rank, string rarityName, string desc, string lv)
  {
    m_Item.name.text = name;

    m_Item.rarity.spriteName = raritySprite;
    NGUIUtil.SetUITexturePath(m_Item.icon, icon);
    m_Item.rank.text = rank;
    m_Item.rarityDesc.text = rarityName;
    m_Item.itemDesc.text = desc;
    m_Item.lv.text = lv;
    m_ItemTipsBridge.m_BagItem = true;
    UserData.Get(m_Item.rarity.gameObject).obj = iItemInsId;
  }

  /// <summary>
  /// Works like SetInsItem, except that it stores the uint item id on the rarity sprite and clears
  /// the bag-item flag.
  /// </summary>
  public void SetItem(uint iItemId, string name, string icon, string raritySprite, string rank, string rarityName, string desc, string lv)
  {
    m_Item.name.text = name;
    
    m_Item.rarity.spriteName = raritySprite;

    NGUIUtil.SetUITexturePath(m_Item.icon, icon);
    m_Item.rank.text = rank;
    m_Item.rarityDesc.text = rarityName;
    m_Item.itemDesc.text = desc;
    m_Item.lv.text = lv;
    m_ItemTipsBridge.m_BagItem = false;
    
    UserData.Get(m_Item.rarity.gameObject).obj = iItemId;
  }
  
  /// <summary>
  /// A null array clears every attribute label. Otherwise only the positions covered by both arrays
  /// are written, and the remaining labels keep their earlier text.
  /// </summary>
  public void SetAttribute(int[] values)
  {
    if (values == null)
    {
      for (int i = 0; i < m_Attributes.Length; ++i)
      {
        m_Attributes[i].text = string.Empty;
      }
    }
    else
    {
      for (int i = 0; i < values.Length && i < m_Attributes.Length; ++ i)
      {
        m_Attributes[i].text = values[i].ToString();
      }
    }
  }

  public void SetBarValue(float[] values)
  {
    // Only the positions covered by both arrays are written, and the remaining bars keep their
    // values.
    for (int i = 0; i < values.Length && i < m_StyleBars.Length; ++ i)
    {
      m_StyleBars[i].value = values[i];
    }
  }

  public void SetDescValue(string[] values)
  {
    for (int i = 0; i < values.Length && i < m_StyleDescs.Length; ++ i)
    {
      m_StyleDescs[i].text = values[i];
    }
  }

  public void SetCount(string count)
  {
    m_Count.text = count.ToString();
  }

  protected override void Awake()
  {
    // Setup runs after the base Awake, and the m_Inited guard keeps a call that came earlier from
    // repeating it.
    base.Awake();

    InitWidgets();
  }

  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }
}
