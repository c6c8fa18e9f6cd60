/*
 * One cell of the wrapped achievement list, with AchievementItemVo as its data. SetItem draws the
 * name, icon and alternating background. It puts the achievement id on the root's user data and
 * registers a red point id derived from tag and index. A click reads that id back and passes it,
 * with the red point id, to the static Action_selectAchieveItem.
 */
using System;
using UnityEngine;

public class AchievementItemVo : WrapVo
{
    public string m_name;
    public string m_icon;
    public long m_prizelv;
    public TAchieID m_id;
    public bool isRedPointItem;

    public int tag;
}

public class AchievementItem : WrapItem
{
    public static Action<TAchieID, int> Action_selectAchieveItem;

    public UITexture m_texture;
    public UILabel m_name;
    public UISprite m_sprite;
    public GameObject bg;

    private int m_redPoint;


    private void Start()
    {
        UIEventListener.Get(this.root).onClick = (obj)=>{
            TAchieID id = (TAchieID)(UserData.Get(this.root).obj);
            Action_selectAchieveItem(id , m_redPoint);
        };
    }

    public override void SetItem(WrapVo vo_)
    {
        AchievementItemVo vo = (AchievementItemVo)vo_;
        m_name.text = vo.m_name;
        UserData.Get(this.root).obj = vo.m_id;
        // The background is shown only on indexes 0, 4, 8 and so on.
        bg.SetActive( vo.index%4 == 0 ?true:false);

        string path = string.Empty;

        // The icon is in full colour when the item has a red point, when its prize level equals
        // the type's max level, or when the prize level equals the item's own level. Otherwise it
        // is grey.
        if (vo.isRedPointItem)
        {
            path = "Icon/achieve/icon_item" + Singleton<AchievementTable>.instance.getTag(vo.m_id.m_type, vo.m_id.m_level);
        }
        else if(Singleton<AchievementTable>.instance.GetMaxlevel(vo.m_id.m_type) == vo.m_prizelv)
        {
            path = "Icon/achieve/icon_item" + Singleton<AchievementTable>.instance.getTag(vo.m_id.m_type, vo.m_id.m_level);
        }
        else if (vo.m_prizelv == (long)vo.m_id.m_level)
        {
            path = "Icon/achieve/icon_item" + Singleton<AchievementTable>.instance.getTag(vo.m_id.m_type, vo.m_id.m_level);
        }else{
            path = "Icon/achieve/icon_gray_item" + Singleton<AchievementTable>.instance.getTag(vo.m_id.m_type, vo.m_id.m_level);
        }
        
        NGUIUtil.SetUITexturePath(m_texture, path);

        // For example, tag 2 and index 5 give 4205. Ids stay distinct only while index is below
        // 100 within a tag.
        int redPoint = 4000 + vo.tag * 100 + vo.index;
        m_redPoint = redPoint;
        m_sprite.GetComponent<RedPoint>().EnumChange(redPoint);
        // The count is 1 for red point items and 0 otherwise.
        Singleton<RedpointProxy>.instance.SetPointInfo(redPoint, vo.isRedPointItem?1:0 , -1);
    }
}
