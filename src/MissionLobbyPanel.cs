using System;
using UnityEngine;

/// <summary>
/// The list of the mission's stages, one StageItem row each; the job button asks for the rules.
/// </summary>
public class MissionLobbyPanel : BaseDialogPanel
{
    /// <summary>
    /// The rules button was tapped.
    /// </summary>
    public static event Action Action_Job;

    /// <summary>
    /// Rows of the pool the stage list recycles.
    /// </summary>
    public const int PoolCount = 6;

    public UIWrapContentEx m_StageList;
    public GameObject m_StageItem;
    public GameObject m_Job;
    public GameObject m_Close;

    /// <summary>
    /// Tweens played when the list first opens, so the stages slide in.
    /// </summary>
    public UIPlayTween m_ListTween;

    public WrapContentImpl<StageItem> m_Stages = new WrapContentImpl<StageItem>();

    protected override void Awake()
    {
        base.Awake();
        m_Stages.Init(PoolCount, m_StageItem, m_StageList);
        UIEventListener.Get(m_Job).onClick = delegate(GameObject go)
        {
            if (Action_Job != null)
            {
                Action_Job();
            }
        };
        UIEventListener.Get(m_Close).onClick = delegate(GameObject go)
        {
            Close();
        };
    }

    public void PlayTween()
    {
        if (m_ListTween != null)
        {
            m_ListTween.Play(true);
        }
    }
}
