using UnityEngine;

/// <summary>
/// A visit in the garden's event log: the other role's photo and name, when, and what was done
/// (the text "garden_interact_&lt;thing_type&gt;"); its visit button goes to that role's garden.
/// </summary>
public class InteractItem : WrapItem
{
    private UITexture m_Photo;
    private UILabel m_Name;
    private UILabel m_Time;
    private UILabel m_Desc;
    private GameObject m_VisitBtn;
    private InteractItemVo m_Vo;

    public InteractItemVo vo
    {
        get { return m_Vo; }
    }

    public override void InitX()
    {
        m_Photo = GameUtils.GetComponentInChildrenByName<UITexture>(gameObject, "photo");
        m_Name = GameUtils.GetComponentInChildrenByName<UILabel>(gameObject, "name");
        m_Time = GameUtils.GetComponentInChildrenByName<UILabel>(gameObject, "time");
        m_Desc = GameUtils.GetComponentInChildrenByName<UILabel>(gameObject, "desc");
        m_VisitBtn = GameUtils.FindGameObjectInChildrenByName(gameObject, "visit");
        if (m_VisitBtn != null)
        {
            UIEventListener.Get(m_VisitBtn).onClick = delegate(GameObject go) { Visit(); };
        }
    }

    public override void SetItem(WrapVo vo)
    {
        m_Vo = vo as InteractItemVo;
        if (m_Vo == null)
        {
            return;
        }
        NGUIUtil.SetRolePhotoIcon(m_Photo, m_Vo.roleId);
        if (m_Name != null)
        {
            NGUIUtil.SetRoleName(m_Name, m_Vo.roleId, string.Empty, true);
        }
        if (m_Time != null)
        {
            m_Time.text = DateTimeUtils.TimeFormat(m_Vo.eventTime, "MM-dd HH:mm");
        }
        if (m_Desc != null)
        {
            m_Desc.text = Singleton<StringTableReader>.instance.GetItem("garden_interact_" + m_Vo.thing_type);
        }
    }

    /// <summary>
    /// Goes to the role's garden, choosing it in the garden list.
    /// </summary>
    void Visit()
    {
        if (m_Vo == null)
        {
            return;
        }
        Singleton<GardenProxy>.instance.start(m_Vo.roleId);
        Singleton<GardenProxy>.instance.InteractInGarden(m_Vo.roleId);
    }
}
