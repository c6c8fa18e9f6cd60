using UnityEngine;

/// <summary>
/// The preview tip of an avatar item: a model of the role's gender (of the item's, when the item
/// is not for the role's) in the role's outfit with the item put on, shown in the AvatarView tip
/// box beside the widget it explains.
/// </summary>
public class AvatarViewProxy : Singleton<AvatarViewProxy>
{
    private Player m_Player;

    /// <summary>
    /// With state, shows the preview beside target (or beyond candidateTarget when it does not fit)
    /// on the side the pivot names; without, hides it.
    /// </summary>
    public void ShowAvatarView(Transform target, Transform candidateTarget, uint itemId, bool state, UIWidget.Pivot pivot)
    {
        TooltipsManager tips = SingletonMonoBehaviour<TooltipsManager>.instance;
        if (!state)
        {
            tips.Hide(ToolTipType.AvatarView);
            return;
        }
        ItemData item = Singleton<ItemReader>.instance.GetItem(itemId);
        if (item == null)
        {
            return;
        }
        TipsBox box = tips.GetOrCreate(ToolTipType.AvatarView);
        if (box == null)
        {
            return;
        }
        UIShow3D show3D = box.GetComponentInChildren<UIShow3D>(true);
        if (show3D == null)
        {
            return;
        }

        PlayerData myData = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
        uint gender = SingletonMonoBehaviour<RoleManager>.instance.RoleGender;
        bool forRole = item.Gender == 0 || (item.Gender & gender) != 0;
        if (!forRole)
        {
            gender = (item.Gender & GenderPolicy.MALE) != 0 ? GenderPolicy.MALE : GenderPolicy.FEMALE;
        }
        if (m_Player == null || m_Player.mGender != gender)
        {
            if (m_Player != null)
            {
                Object.Destroy(m_Player.gameObject);
            }
            m_Player = SingletonBehaviour<EntityManager>.instance.CreatePlayer(gender, show3D.layer, show3D.target);
        }
        if (forRole && myData != null && myData.publicInfo != null)
        {
            m_Player.ResetAllAvatars(myData.publicInfo.avatarList);
        }
        else
        {
            m_Player.PutonDefaultAvatar();
        }
        m_Player.Wear(itemId);
        m_Player.PutonEnd();
        show3D.DelayShow(0.3f);

        box.Show();
        tips.AutoPosition(box, target, candidateTarget, pivot);
    }
}
