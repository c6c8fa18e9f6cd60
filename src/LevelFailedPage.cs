using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The page a mission's result shows when the level was failed: the level and the accuracy
/// reached, the outfit advice for the level (shown when the failure is put down to the outfit),
/// and buttons to wear all the advised items, to try again and to go on. The buttons run the
/// static Action_* callbacks that the result's owners set.
/// </summary>
public class LevelFailedPage : MonoBehaviour
{
    public static Action<GameObject> Action_Continue;
    public static Action<GameObject> Action_Again;
    public static Action<List<FailGuideReader.AvatarRecommend>> Action_PutOnAll;

    public UILabel levelLabel;
    public UILabel accuracyLabel;
    public GameObject avatarTips;
    public UIButton continueBtn;
    public UIButton againBtn;
    public UIButton putOnAllBtn;

    readonly List<FailGuideReader.AvatarRecommend> m_Recommends = new List<FailGuideReader.AvatarRecommend>();

    void Awake()
    {
        UIEventListener.Get(continueBtn.gameObject).onClick = go =>
        {
            if (Action_Continue != null)
            {
                Action_Continue(go);
            }
        };
        UIEventListener.Get(againBtn.gameObject).onClick = go =>
        {
            if (Action_Again != null)
            {
                Action_Again(go);
            }
        };
        UIEventListener.Get(putOnAllBtn.gameObject).onClick = go =>
        {
            if (Action_PutOnAll != null)
            {
                Action_PutOnAll(new List<FailGuideReader.AvatarRecommend>(m_Recommends));
            }
        };
    }

    /// <summary>
    /// Shows the failed level and the accuracy reached (in percent); with stepAvatar the outfit
    /// advice shows too.
    /// </summary>
    public void InitFaile(int levelId, int accuracy, bool stepAvatar)
    {
        MissionReader.Level level = Singleton<MissionReader>.instance.GetLevel(levelId);
        levelLabel.text = level != null ? level.name : string.Empty;
        accuracyLabel.text = accuracy + "%";
        m_Recommends.Clear();
        Utility.Show(avatarTips, stepAvatar);
        Utility.Show(putOnAllBtn.gameObject, stepAvatar);
    }
}
