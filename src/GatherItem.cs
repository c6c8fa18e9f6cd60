/*
 * Fills one reusable row of the garden's harvest log from a GatherItemVo. InitX looks up the child
 * widgets by name once, and SetItem rewrites them each time the row gets a value object. SetItem
 * looks up the seed and the fruit in ItemReader. Every widget is optional. A value object of
 * another type returns early and leaves the row's old contents in place.
 */
using UnityEngine;

/// <summary>
/// A harvest in the garden's event log: when, the seed, and the fruit it gave with its quantity,
/// marked when it was a treasure.
/// </summary>
public class GatherItem : WrapItem
{
    private UILabel m_Time;
    private UILabel m_Seed;
    private UILabel m_Fruit;
    private UILabel m_Num;
    private UITexture m_Icon;
    private GameObject m_Treasure;
    private GatherItemVo m_Vo;

    public GatherItemVo vo
    {
        get { return m_Vo; }
    }

    public override void InitX()
    {
        m_Time = GameUtils.GetComponentInChildrenByName<UILabel>(gameObject, "time");
        m_Seed = GameUtils.GetComponentInChildrenByName<UILabel>(gameObject, "seed");
        m_Fruit = GameUtils.GetComponentInChildrenByName<UILabel>(gameObject, "fruit");
        m_Num = GameUtils.GetComponentInChildrenByName<UILabel>(gameObject, "num");
        m_Icon = GameUtils.GetComponentInChildrenByName<UITexture>(gameObject, "icon");
        m_Treasure = GameUtils.FindGameObjectInChildrenByName(gameObject, "treasure");
    }

    public override void SetItem(WrapVo vo)
    {
        m_Vo = vo as GatherItemVo;
        if (m_Vo == null)
        {
            return;
        }
        // Either lookup may return null. The matching name label then shows string.Empty, and for
        // the fruit the icon is given string.Empty as its path.
        ItemData seed = Singleton<ItemReader>.instance.GetItem(m_Vo.seedId);
        ItemData fruit = Singleton<ItemReader>.instance.GetItem(m_Vo.fruitId);
        if (m_Time != null)
        {
            // The pattern gives month-day and 24-hour time with no year.
            m_Time.text = DateTimeUtils.TimeFormat(m_Vo.eventTime, "MM-dd HH:mm");
        }
        if (m_Seed != null)
        {
            m_Seed.text = seed != null ? seed.Name : string.Empty;
        }
        if (m_Fruit != null)
        {
            m_Fruit.text = fruit != null ? fruit.Name : string.Empty;
        }
        if (m_Num != null)
        {
            // fruitNum is already a string and is shown as given, with no prefix.
            m_Num.text = m_Vo.fruitNum;
        }
        if (m_Icon != null)
        {
            UISetUITexturePath.Get(m_Icon.gameObject).SetPath(fruit != null ? StoreProxy.GetItemIconPath(fruit) : string.Empty);
        }
        if (m_Treasure != null)
        {
            // The treasure mark is switched on or off on every refill, so a reused row never keeps
            // a stale mark.
            m_Treasure.SetActive(m_Vo.isTreasure);
        }
    }
}
