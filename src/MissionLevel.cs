using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One stage's map of levels on the mission panel: a button per level, in the stage's level order,
/// each with its background ("bk"), name ("name") and three stars ("star1" to "star3"), and the
/// mascot standing on the level being played. Pages slide in and out sideways.
/// </summary>
public class MissionLevel : MonoBehaviour
{
    /// <summary>
    /// A level button was tapped, with its index in the stage.
    /// </summary>
    public static event Action<int> Action_ClickLevel;

    /// <summary>
    /// The mascot shown on the map (the flying chess's Kiki).
    /// </summary>
    public const int MascotMonsterId = 5;

    public GameObject[] m_Levels;
    public GameObject m_EntityRoot;

    UICamera m_Camera;
    Monster m_Monster;
    bool m_Inited;
    int m_MoveVersion;

    /// <summary>
    /// Hooks the level buttons; camera is the panel's UI camera, on whose layer the mascot is drawn.
    /// </summary>
    public void InitWidgets(UICamera camera)
    {
        m_Camera = camera;
        if (m_Inited)
        {
            return;
        }
        for (int i = 0; i < m_Levels.Length; ++i)
        {
            UserData.Get(m_Levels[i]).obj = i;
            UIEventListener.Get(m_Levels[i]).onClick = delegate(GameObject go)
            {
                if (Action_ClickLevel != null)
                {
                    Action_ClickLevel((int)UserData.Get(go).obj);
                }
            };
        }
        m_Inited = true;
    }

    /// <summary>
    /// Every level back to locked with no stars, before the stage's states are set again.
    /// </summary>
    public void ResetLevels()
    {
        for (int i = 0; i < m_Levels.Length; ++i)
        {
            SetLevel(i, 0, false, "unlock", string.Empty);
        }
    }

    /// <summary>
    /// Shows a level: starCount of its stars, its background sprite, its name, and greys it out
    /// while it cannot be played.
    /// </summary>
    public void SetLevel(int index, int starCount, bool enable, string bkSprite, string namex)
    {
        if (index < 0 || index >= m_Levels.Length)
        {
            return;
        }
        Transform level = m_Levels[index].transform;
        for (int i = 0; i < 3; ++i)
        {
            Transform star = level.Find("star" + (i + 1));
            if (star != null)
            {
                star.gameObject.SetActive(i < starCount);
            }
        }
        UISprite bk = Child<UISprite>(level, "bk");
        if (bk != null)
        {
            bk.spriteName = bkSprite;
        }
        UILabel name = Child<UILabel>(level, "name");
        if (name != null)
        {
            name.text = namex;
        }
        UIGrayWidget.Get(m_Levels[index]).Gray = !enable;
    }

    /// <summary>
    /// Puts the mascot on the level (index in the stage); an index outside the stage hides it.
    /// </summary>
    public void SetEntity(int level)
    {
        if (m_EntityRoot == null)
        {
            return;
        }
        if (level < 0 || level >= m_Levels.Length)
        {
            m_EntityRoot.SetActive(false);
            return;
        }
        m_EntityRoot.SetActive(true);
        if (m_Monster == null)
        {
            int layer = m_Camera != null ? m_Camera.gameObject.layer : gameObject.layer;
            m_Monster = SingletonBehaviour<EntityManager>.instance.CreateMonster(MascotMonsterId, layer, m_EntityRoot);
        }
        m_EntityRoot.transform.position = m_Levels[level].transform.position;
    }

    /// <summary>
    /// Plays the body animation on the mascot, once it stands on the map.
    /// </summary>
    public void PlayEntityAnimation(string anim)
    {
        if (m_Monster == null)
        {
            return;
        }
        m_Monster.PlayAnimation(anim, 0);
    }

    /// <summary>
    /// Slides the page in over duration seconds to the middle, from the left for a direction of 1
    /// and from the right for -1; a duration of 0 places it at once.
    /// </summary>
    public void MoveIn(int iDirection, float duration)
    {
        ++m_MoveVersion;
        gameObject.SetActive(true);
        if (duration <= 0f)
        {
            StopTween();
            transform.localPosition = Vector3.zero;
            return;
        }
        transform.localPosition = new Vector3(-iDirection * UIManager.HighResolutionWidth, 0f, 0f);
        TweenPosition.Begin(gameObject, duration, Vector3.zero);
    }

    /// <summary>
    /// Slides the page out over duration seconds, to the right for a direction of 1 and to the left
    /// for -1, and hides it there unless it was moved in again meanwhile.
    /// </summary>
    public void MoveOut(int iDirection, float duration)
    {
        ++m_MoveVersion;
        Vector3 end = new Vector3(iDirection * UIManager.HighResolutionWidth, 0f, 0f);
        if (duration <= 0f || !gameObject.activeInHierarchy)
        {
            StopTween();
            transform.localPosition = end;
            gameObject.SetActive(false);
            return;
        }
        TweenPosition.Begin(gameObject, duration, end);
        StartCoroutine(HideAfter(duration, m_MoveVersion));
    }

    IEnumerator HideAfter(float duration, int version)
    {
        yield return new WaitForSeconds(duration);
        if (version == m_MoveVersion)
        {
            gameObject.SetActive(false);
        }
    }

    void StopTween()
    {
        TweenPosition tween = GetComponent<TweenPosition>();
        if (tween != null)
        {
            tween.enabled = false;
        }
    }

    static T Child<T>(Transform parent, string path) where T : Component
    {
        Transform child = parent.Find(path);
        return child != null ? child.GetComponent<T>() : null;
    }
}
