/*
 * Runs a slide-out attribute panel with a scrolling strip of skill icons. Awake wires the arrow to
 * slide the panel and turn the arrow, collects the numbered attribute labels, and builds seven
 * skill slots that the wrap list reuses while scrolling. When the list binds a slot to a data
 * index, OnSkillItem records that binding and asks the owner to fill it through
 * Action_ShowSkillItem. The owner answers with SetSkillItem, which reaches a slot only while it is
 * still bound to that index. Each icon keeps its skill id and level so its tooltip can report them
 * through Action_SkillTips.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemQuickAttr : MonoBehaviour
{
  public class PageInfox
  {
    public GameObject root;
    public UILabel label;
  }
  public System.Action<bool> Action_Toggle;
  public System.Action<AttrQuickPage> Action_AttrQuickPage;
  public System.Action<int, int> Action_ShowSkillItem;
  public System.Action<Transform, int, int, bool> Action_SkillTips;
  public GameObject m_AttrRoot;
  public GameObject m_Arrow;
  private bool m_Show;
  public TweenPosition m_TweenPosRoot;
  public TweenRotation m_TweenRotArrow;
  public SimpleToggle m_TabToggle;
  public UIWrapContentEx m_SkillList;
  private const int ms_SkillCount = 7;
  public GameObject m_SkillPrefab;
  public GameObject m_TipsPosition;
  public UILabel m_Score;

  private List<UILabel> m_Attributes = new List<UILabel>();

  private class SkillItem
  {
    public GameObject root;
    public UISprite raritybk;
    public UITexture icon;
    public UISprite tagx;
    public UIGrayWidget gray;
    public int index = -1;
  }
  private Dictionary<GameObject, SkillItem> m_SkillItems = new Dictionary<GameObject, SkillItem>();
  
  private Dictionary<int, GameObject> m_SkillItemIndexs = new Dictionary<int, GameObject>();

  void Awake()
  {
    // The tweens play and m_Show flips before Action_Toggle runs, so listeners receive the new
    // visibility.
    UIEventListener.Get(m_Arrow).onClick += delegate(GameObject go)
    {
      Toggle();
      if(Action_Toggle != null)
      {
        Action_Toggle(m_Show);
      }
    };

    // Labels come from children "1/state", "2/state" and so on, and the search stops at the first
    // gap, so the label count follows the prefab; 1000 only bounds the search.
    for (int i = 0; i < 1000; ++i )
    {
      Transform aa = m_AttrRoot.transform.FindChild(string.Format("{0}/state", i + 1));
      if (aa == null)
      {
        break;
      }
      UILabel label = aa.gameObject.GetComponent<UILabel>();
      m_Attributes.Add(label);
    }
    InitSkill();
  }

  public void SetScore(string score)
  {
    m_Score.text = score;
  }
  void Toggle()
  {
    // When the panel is hidden the tweens play forward, and when it is shown they play in reverse;
    // the flag flips after both, so the next click plays the opposite direction.
    m_TweenPosRoot.Play(!m_Show);
    m_TweenRotArrow.Play(!m_Show);
    m_Show = !m_Show;
  }
  
  private void InitSkill()
  {
    for (int i = 0; i < ms_SkillCount; i ++)
    {
      SkillItem sInfo = new SkillItem();
      // Slot 0 is the prefab object itself and the other six are clones under the list, which
      // gives seven slots named "0" to "6".
      if (i == 0)
      {
        sInfo.root = m_SkillPrefab;
      }
      else
      {
        sInfo.root = NGUITools.AddChild(m_SkillList.gameObject, m_SkillPrefab);
      }
      sInfo.root.name = i.ToString();
      sInfo.icon = sInfo.root.transform.FindChild("icon").GetComponent<UITexture>();
      sInfo.gray = sInfo.icon.GetComponent<UIGrayWidget>();
      sInfo.raritybk = sInfo.root.transform.FindChild("rarity").GetComponent<UISprite>();
      sInfo.tagx = sInfo.root.transform.FindChild("tag").GetComponent<UISprite>();
      
      // The tooltip reads the skill id and level that SetSkillItem wrote to the icon's UserData,
      // so an icon that was never filled shows no tip.
      UIEventListener.Get(sInfo.icon.gameObject).onTooltip = delegate(GameObject go, bool state)
      {
        UserData data = sInfo.icon.gameObject.GetComponent<UserData>();
        if (data != null && data.datas != null)
        {
          int skillId = (int)data.datas["skillId"];
          int level = (int)data.datas["level"];
          Action_SkillTips(m_TipsPosition.transform, skillId, level, state);
        }
      };
      
      m_SkillItems.Add(sInfo.root, sInfo);
    }
    m_SkillList.onInitializeItem = OnSkillItem;
  }

  public void ResetSkills(int iCount, bool bRePos = true)
  {
    m_SkillList.ResetContent(iCount, bRePos,false);
  }

  /// <summary>
  /// The wrap list calls this when it reuses slot go for data index realIndex. lastIndex is the
  /// slot's previous index, or -1 the first time it is bound.
  /// </summary>
  void OnSkillItem(GameObject go, int realIndex, int rowIndex)
  {
    if (go == null)
    {
      return;
    }

    int lastIndex = -1;
    if (m_SkillItems.ContainsKey(go))
    {
      lastIndex = m_SkillItems[go].index;
    }
    // The slot's previous index is unmapped so late data for it cannot reach a slot that now
    // shows another entry.
    GameObject lastGo;
    // The lastGo check keeps the entry when another slot has already taken over lastIndex.
    if (m_SkillItemIndexs.TryGetValue(lastIndex, out lastGo) && lastGo == go)
    {
      m_SkillItemIndexs.Remove(lastIndex);
    }
    m_SkillItemIndexs[realIndex] = go;
    m_SkillItems[go].index = realIndex;
    if (Action_ShowSkillItem != null)
    {
      Action_ShowSkillItem(realIndex, lastIndex);
    }
  }

  public void SetSkillItem(int iIndex, int skillId, int level, string raritybk, string icon, string tag, bool gray)
  {
    // An index that no visible slot holds is ignored, so data that arrives after its slot has
    // scrolled away is dropped.
    if (!m_SkillItemIndexs.ContainsKey(iIndex))
    {
      return;
    }

    if (!m_SkillItems.ContainsKey(m_SkillItemIndexs[iIndex]))
    {
      return;
    }

    SkillItem sInfo = m_SkillItems[m_SkillItemIndexs[iIndex]];

    NGUIUtil.SetUITexturePath(sInfo.icon, icon);
    sInfo.gray.Gray = gray;
    sInfo.tagx.spriteName = tag;
    sInfo.raritybk.spriteName = raritybk;

    UserData.Get(sInfo.icon.gameObject).datas["skillId"] = skillId;
    UserData.Get(sInfo.icon.gameObject).datas["level"] = level;
  }


  /// <summary>
  /// With showResult each label shows the sum, so 10 and 3 gives "13". Otherwise it shows the base
  /// in white with a coloured signed difference: 10 and 3 gives "[FFFFFF]10[-][00FF00] +3[-]", and
  /// -2 uses FD5368 with the number's own minus sign. A zero difference adds nothing, and
  /// diffValues must be at least as long as the labels written.
  /// </summary>
  public void SetAttribute(int[] values, int[] diffValues, bool showResult)
  {
    if (showResult)
    {
      for (int i = 0; i < values.Length && i < m_Attributes.Count; ++i)
      {
        m_Attributes[i].text = string.Format("{0}", values[i] + diffValues[i]);
      }
    }
    else
    {
      for (int i = 0; i < values.Length && i < m_Attributes.Count; ++i)
      {
        string color = string.Empty;
        if (diffValues[i] != 0)
        {
          color = string.Format("[{0}] {1}{2}[-]", (diffValues[i]>0)?"00FF00":"FD5368", (diffValues[i]>0)?"+":string.Empty, diffValues[i]);
        }
        m_Attributes[i].text = string.Format("[FFFFFF]{0}[-]{1}", values[i], color);
      }
    }
  }
}
