using System;
using UnityEngine;

/// <summary>
/// A seed, as a row of the seed list (sowAll: a tap sows it in every empty pot, Action_SeedAll) or
/// a slot of a pot's seed picker (a tap sows it in that pot, or offers to buy it,
/// Action_SelectSeed).
/// </summary>
public class SeedItem : WrapItem
{
    public static Action<uint, Vector3> Action_SelectSeed;
    public static Action<uint> Action_SeedAll;

    public UITexture m_Icon;
    public UILabel m_Name;

    /// <summary>
    /// The row is in the seed list: a tap sows the seed everywhere.
    /// </summary>
    public bool sowAll;

    private SeedItemVo m_Vo;
    private bool m_Inited;

    public SeedItemVo vo
    {
        get { return m_Vo; }
    }

    void Awake()
    {
        InitX();
    }

    public override void InitX()
    {
        if (m_Inited)
        {
            return;
        }
        m_Inited = true;
        if (m_Icon == null)
        {
            m_Icon = GameUtils.GetComponentInChildrenByName<UITexture>(gameObject, "icon");
        }
        if (m_Name == null)
        {
            m_Name = GameUtils.GetComponentInChildrenByName<UILabel>(gameObject, "name");
        }
        UIEventListener.Get(gameObject).onClick = OnClickSeed;
    }

    public override void SetItem(WrapVo vo)
    {
        m_Vo = vo as SeedItemVo;
        if (m_Vo == null)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        if (m_Name != null)
        {
            m_Name.text = m_Vo.seedname;
            m_Name.color = m_Vo.seedColor;
        }
        if (m_Icon != null)
        {
            UISetUITexturePath.Get(m_Icon.gameObject).SetPath(m_Vo.seedIcon);
        }
    }

    void OnClickSeed(GameObject go)
    {
        if (m_Vo == null)
        {
            return;
        }
        if (sowAll)
        {
            if (m_Vo.click && Action_SeedAll != null)
            {
                Action_SeedAll(m_Vo.seedid);
            }
        }
        else if (Action_SelectSeed != null)
        {
            Action_SelectSeed(m_Vo.seedid, transform.position);
        }
    }
}
