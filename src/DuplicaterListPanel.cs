using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SDO;

/// <summary>
/// The result of a dungeon task of a quest chain: the role in the outfit it was graded in, the
/// score counting up to its final value, the stars of the grade and whether it passed. Going on
/// goes out through Action_GoOn, with the result and the task.
/// </summary>
public class DuplicaterListPanel : BaseDialogPanel
{
    public static Action<bool, int> Action_GoOn;

    public UIShow3D m_Show3D;
    public UILabel m_Name;
    public UILabel m_Score;

    /// <summary>
    /// The stars of the grade, lit up to the grade reached.
    /// </summary>
    public GameObject[] m_Stars;
    public GameObject m_PassMark;
    public GameObject m_FailMark;
    public GameObject m_GoOn;

    /// <summary>
    /// Seconds the score takes to count up.
    /// </summary>
    public float m_ScoreTime = 1f;

    private Player m_Player;
    private int m_TaskId;
    private bool m_Pass;

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_GoOn).onClick = go =>
        {
            if (Action_GoOn != null)
            {
                Action_GoOn(m_Pass, m_TaskId);
            }
        };
        m_PassMark.SetActive(false);
        m_FailMark.SetActive(false);
    }

    /// <summary>
    /// The role shown and the task it was graded for (from the quest chain: sourceChannel); the
    /// role's model is made once.
    /// </summary>
    public void InitPlayerData(PlayerData playerData, int taskId, SourceChannel sourceChannel)
    {
        m_TaskId = taskId;
        m_Name.text = playerData.publicInfo.Nick;
        if (m_Player == null)
        {
            m_Player = SingletonBehaviour<EntityManager>.instance.CreatePlayer(playerData.publicInfo.Gender, m_Show3D.layer, m_Show3D.target);
        }
    }

    /// <summary>
    /// Dresses the role's model in the items, in place of what it wore.
    /// </summary>
    public void Wear(List<uint> avatars)
    {
        if (m_Player == null)
        {
            return;
        }
        m_Player.Wear(avatars, true);
        m_Show3D.DelayShow(0.3f);
    }

    /// <summary>
    /// Counts the score up, then lights the grade's stars and shows whether it passed.
    /// </summary>
    public void StartScore(int score, int grade, bool pass)
    {
        m_Pass = pass;
        StopAllCoroutines();
        StartCoroutine(CountScore(score, grade, pass));
    }

    IEnumerator CountScore(int score, int grade, bool pass)
    {
        for (int i = 0; i < m_Stars.Length; ++i)
        {
            m_Stars[i].SetActive(false);
        }
        m_PassMark.SetActive(false);
        m_FailMark.SetActive(false);

        float time = 0f;
        while (time < m_ScoreTime)
        {
            m_Score.text = Mathf.RoundToInt(score * time / m_ScoreTime).ToString();
            yield return null;
            time += Time.deltaTime;
        }
        m_Score.text = score.ToString();

        for (int i = 0; i < m_Stars.Length; ++i)
        {
            m_Stars[i].SetActive(i < grade);
        }
        m_PassMark.SetActive(pass);
        m_FailMark.SetActive(!pass);
    }
}
