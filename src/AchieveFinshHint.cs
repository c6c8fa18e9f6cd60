using UnityEngine;

/// <summary>
/// Shows that an achievement level was completed (AchieveFinsh), with the level's name, the title
/// it awards and its achievement points, so the player can claim it there.
/// </summary>
public class AchieveFinshHint : Hint
{
    /// <summary>
    /// The achievement type and the completed level.
    /// </summary>
    public TAchieID id;

    public override string panelPath
    {
        get { return UIPath.AchieveFinsh; }
    }

    protected override void OnPanelOpen(GameObject panel)
    {
        AchieveFinsh finsh = panel.GetComponent<AchieveFinsh>();
        AchievementTable.TInfo info = Singleton<AchievementTable>.instance.getData(id.m_type, id.m_level);
        if (finsh == null || info == null)
        {
            return;
        }
        finsh.UpDateData(id, info.type_name, info.award, info.points);
    }
}
