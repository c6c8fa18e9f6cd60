using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The grade of an outfit: the role in it, the score with the lines that made it, the bar of the
/// three star marks and the pieces worn. Going on (with whether the grade passed the task),
/// taking a photo and replaying go out through the static callbacks, which AvatarStyleProxy
/// assigns.
/// </summary>
public class AvatarGradePanel : BaseDialogPanel
{
    /// <summary>
    /// Going on: whether the grade passed and the task graded.
    /// </summary>
    public static Action<bool, int> Action_GoOn;
    public static Action Action_Photo;
    public static Action Action_Replay;

    public UIShow3D m_Show3D;

    public int m_AvatarPoolCount = 8;
    public GameObject m_AvatarPrefab;
    public UIWrapContentEx m_AvatarList;
    public WrapContentImpl<SmallItem> m_Avatars = new WrapContentImpl<SmallItem>();

    public UILabel m_Score;
    public TweenScale m_ScoreTween;

    /// <summary>
    /// The lines of the score, each made from the prefab (a "label" and its "bg").
    /// </summary>
    public UITable m_TitleTable;
    public GameObject m_TitlePrefab;

    /// <summary>
    /// The score bar and its star marks (each with an "on" mark), placed along its width.
    /// </summary>
    public UIProgressBar m_StarBar;
    public int m_StarBarWidth = 400;
    public GameObject[] m_Stars;

    public GameObject m_GoOn;
    public GameObject m_Photo;
    public GameObject m_Replay;

    private int m_TaskId;
    private float[] m_StarRatios = new float[0];
    private float m_PlayerScore;
    private readonly List<GameObject> m_Titles = new List<GameObject>();

    protected override void Awake()
    {
        base.Awake();
        m_Avatars.Init(m_AvatarPoolCount, m_AvatarPrefab, m_AvatarList);
        m_TitlePrefab.SetActive(false);
        UIEventListener.Get(m_GoOn).onClick = go =>
        {
            if (Action_GoOn != null)
            {
                Action_GoOn(IsPass(), m_TaskId);
            }
        };
        UIEventListener.Get(m_Photo).onClick = go =>
        {
            if (Action_Photo != null)
            {
                Action_Photo();
            }
        };
        UIEventListener.Get(m_Replay).onClick = go =>
        {
            if (Action_Replay != null)
            {
                Action_Replay();
            }
        };
    }

    /// <summary>
    /// The grade passes when the stars reached come up to the task's stage's requirement (any
    /// star for a task without a stage).
    /// </summary>
    bool IsPass()
    {
        int stars = 0;
        foreach (float ratio in m_StarRatios)
        {
            if (m_PlayerScore >= ratio)
            {
                ++stars;
            }
        }
        StageReader.TInfo stage = Singleton<StageReader>.instance.GetItem(new StageReader.TKey(m_TaskId));
        return stage != null ? stage.GradeReq <= stars : stars > 0;
    }

    /// <summary>
    /// The task graded, the score, and its lines: each title in its text colour over a
    /// background of its colour value (colours as 0xRRGGBBAA).
    /// </summary>
    public void SetScore(int taskId, int score, List<string> titles, List<uint> textColors, List<uint> colorValues)
    {
        m_TaskId = taskId;
        m_Score.text = score.ToString();

        foreach (GameObject title in m_Titles)
        {
            Destroy(title);
        }
        m_Titles.Clear();
        for (int i = 0; i < titles.Count; ++i)
        {
            GameObject line = NGUITools.AddChild(m_TitleTable.gameObject, m_TitlePrefab);
            line.name = i.ToString();
            line.SetActive(true);
            UILabel label = line.transform.Find("label").GetComponent<UILabel>();
            label.text = titles[i];
            if (i < textColors.Count)
            {
                label.color = GameUtils.IntToColor(textColors[i]);
            }
            if (i < colorValues.Count)
            {
                line.transform.Find("bg").GetComponent<UISprite>().color = GameUtils.IntToColor(colorValues[i]);
            }
            m_Titles.Add(line);
        }
        m_TitleTable.Reposition();
    }

    /// <summary>
    /// Plays the score's pop from its start.
    /// </summary>
    public void PlayScoreTween()
    {
        m_ScoreTween.ResetToBeginning();
        m_ScoreTween.PlayForward();
    }

    /// <summary>
    /// The star marks at their share of the bar, and the bar filled to the role's share; each
    /// star the score reaches lights up.
    /// </summary>
    public void SetStarbarInfo(float[] starRatios, float playerScore)
    {
        m_StarRatios = starRatios;
        m_PlayerScore = playerScore;
        m_StarBar.value = playerScore;
        for (int i = 0; i < m_Stars.Length; ++i)
        {
            bool shown = i < starRatios.Length;
            m_Stars[i].SetActive(shown);
            if (!shown)
            {
                continue;
            }
            Vector3 position = m_Stars[i].transform.localPosition;
            m_Stars[i].transform.localPosition = new Vector3(starRatios[i] * m_StarBarWidth, position.y, position.z);
            m_Stars[i].transform.Find("on").gameObject.SetActive(playerScore >= starRatios[i]);
        }
    }
}
