using UnityEngine;

/// <summary>
/// The ways to get an item: the item on top, a DropItem row for each way below (the rows hand
/// their taps on through DropItem's static callbacks, which ItemDropProxy assigns), or a line
/// saying there is no way.
/// </summary>
public class ItemDropPanel : BaseDialogPanel
{
    public UITexture m_Icon;
    public UISprite m_Rarity;
    public UILabel m_Name;
    public UILabel m_Desc;

    public int m_WayPoolCount = 5;
    public GameObject m_WayPrefab;
    public UIWrapContentEx m_WayList;
    public WrapContentImpl<DropItem> m_Ways = new WrapContentImpl<DropItem>();

    public GameObject m_NoWay;
    public GameObject m_Close;

    protected override void Awake()
    {
        base.Awake();
        m_Ways.Init(m_WayPoolCount, m_WayPrefab, m_WayList);
        UIEventListener.Get(m_Close).onClick = go => Close();
    }

    /// <summary>
    /// The item whose ways are listed.
    /// </summary>
    public void SetItem(string name, string desc, string icon, string rarity)
    {
        m_Name.text = name;
        m_Desc.text = desc;
        UISetUITexturePath.Get(m_Icon.gameObject).SetPath(icon);
        m_Rarity.spriteName = rarity;
    }

    /// <summary>
    /// Lays out count rows of ways; with none, the no-way line shows.
    /// </summary>
    public void ResetWays(int count)
    {
        m_NoWay.SetActive(count == 0);
        m_Ways.ResetContent(count, true);
    }
}
