/*
 * Fills one reusable row of the garden list from a GardenItemVo and passes taps back to the owning
 * GardenListPanel. InitX finds the child widgets by name once. SetItem can be called again each
 * time the row is reused, and it rewrites the widgets from the new value object. Missing child
 * widgets are skipped. A value object of another type sets m_Vo to null, so the row keeps its old
 * text but taps do nothing.
 */
using UnityEngine;

/// <summary>
/// A row of the garden list: the owner's photo, name, level and gender, marked when it is the
/// garden shown; a tap visits it.
/// </summary>
public class GardenItem : WrapItem
{
    /// <summary>
    /// Assigned at run time rather than saved with the prefab. While it is null, taps are ignored.
    /// </summary>
    [System.NonSerialized]
    public GardenListPanel list;

    private UITexture m_Photo;
    private UILabel m_Name;
    private UILabel m_Level;
    private UISprite m_Gender;
    private GameObject m_Selected;
    private GardenItemVo m_Vo;

    public GardenItemVo vo
    {
        get { return m_Vo; }
    }

    public override void InitX()
    {
        m_Photo = GameUtils.GetComponentInChildrenByName<UITexture>(gameObject, "photo");
        m_Name = GameUtils.GetComponentInChildrenByName<UILabel>(gameObject, "name");
        m_Level = GameUtils.GetComponentInChildrenByName<UILabel>(gameObject, "level");
        m_Gender = GameUtils.GetComponentInChildrenByName<UISprite>(gameObject, "gender");
        m_Selected = GameUtils.FindGameObjectInChildrenByName(gameObject, "selected");
        // The tap reads m_Vo when it fires, so after reuse it visits whichever role the row shows
        // now.
        UIEventListener.Get(gameObject).onClick = delegate(GameObject go)
        {
            if (m_Vo != null && list != null)
            {
                list.Visit(m_Vo.roleId);
            }
        };
    }

    public override void SetItem(WrapVo vo)
    {
        m_Vo = vo as GardenItemVo;
        if (m_Vo == null)
        {
            return;
        }
        if (m_Name != null)
        {
            NGUIUtil.SetRoleName(m_Name, m_Vo.roleId, string.Empty, true);
        }
        NGUIUtil.SetRolePhotoIcon(m_Photo, m_Vo.roleId);
        if (m_Level != null)
        {
            m_Level.text = m_Vo.level.ToString();
        }
        if (m_Gender != null)
        {
            // Any gender other than FEMALE shows the "boy" sprite.
            m_Gender.spriteName = m_Vo.gender == GenderPolicy.FEMALE ? "girl" : "boy";
        }
        // The selection mark follows the value object's flag each time the row is refilled.
        SelectX(m_Vo.selected);
    }

    public override void SelectX(bool selected)
    {
        if (m_Selected != null)
        {
            m_Selected.SetActive(selected);
        }
    }
}
