using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The beginner guides: which guide runs (curType, TypeNull for none) and its step. The game's
/// code moves the guide on from the places each guide watches (Next), points at widgets through
/// the guide panel, and blocks the screen while a guide waits for the panel it points into next
/// (TryLockAllScreen, lifted by the next step).
/// </summary>
public class GuideProxy : Singleton<GuideProxy>
{
    /// <summary>
    /// A guide has begun.
    /// </summary>
    public Action<GuideType> m_GuideBegin;

    /// <summary>
    /// The guide running has ended.
    /// </summary>
    public Action m_GuideOver;

    private GuideType m_CurType = GuideType.TypeNull;
    private int m_Step;
    private bool m_Locked;

    public GuideType curType
    {
        get { return m_CurType; }
        set { m_CurType = value; }
    }

    public int step
    {
        get { return m_Step; }
        set { m_Step = value; }
    }

    /// <summary>
    /// Starts the guide at its first step, in place of any guide running.
    /// </summary>
    public void BeginGuide(GuideType type)
    {
        m_CurType = type;
        m_Step = 0;
        if (m_GuideBegin != null)
        {
            m_GuideBegin(type);
        }
    }

    /// <summary>
    /// Starts the guide a finished task leads to; the screen stays blocked until the guide's
    /// first step, in the panel the task opens.
    /// </summary>
    public void taskGuide(GuideType type)
    {
        BeginGuide(type);
        TryLockAllScreen();
    }

    /// <summary>
    /// Moves the running guide on to its next step, lifting the block it waited behind. A step
    /// asked for while the game is changing state waits for the change to end, unless force.
    /// </summary>
    public void Next(bool force = false)
    {
        if (m_CurType == GuideType.TypeNull)
        {
            return;
        }
        if (!force && SingletonBehaviour<GameManager>.hasInstance() && SingletonBehaviour<GameManager>.instance.statePending)
        {
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(NextAfterState(m_CurType));
            return;
        }
        Step();
    }

    IEnumerator NextAfterState(GuideType type)
    {
        while (SingletonBehaviour<GameManager>.instance.statePending)
        {
            yield return null;
        }
        if (m_CurType == type)
        {
            Step();
        }
    }

    void Step()
    {
        ++m_Step;
        m_Locked = false;
        GuidePanel panel = SingletonBehaviour<UIManager>.instance.GetPanelComp<GuidePanel>(UIPath.GuidePanel);
        if (panel != null)
        {
            panel.Lock(false);
            panel.HidePointer();
        }
    }

    /// <summary>
    /// Ends the guide running: its pointer and block go.
    /// </summary>
    public void ExitGuide()
    {
        m_CurType = GuideType.TypeNull;
        m_Step = 0;
        m_Locked = false;
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GuidePanel);
        if (m_GuideOver != null)
        {
            m_GuideOver();
        }
    }

    /// <summary>
    /// While a guide runs, blocks the whole screen until its next step (the panel it points into
    /// is on its way); without a guide the screen stays free.
    /// </summary>
    public void TryLockAllScreen()
    {
        if (m_CurType == GuideType.TypeNull)
        {
            return;
        }
        m_Locked = true;
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GuidePanel, go =>
        {
            GuidePanel panel = go.GetComponent<GuidePanel>();
            if (panel != null)
            {
                panel.Lock(m_Locked);
            }
        });
    }

    /// <summary>
    /// Points at a screen position (moved by offset) with a frame of size around it, the pointer
    /// turned to direction (0 to 3); with lockOthers the rest of the screen is blocked.
    /// </summary>
    public void TriggerGuidePointScreen(int direction, Vector3 pos, Vector3 offset, Vector2 size, bool lockOthers)
    {
        SingletonBehaviour<UIManager>.instance.AddPanelAsync(UIPath.GuidePanel, go =>
        {
            GuidePanel panel = go.GetComponent<GuidePanel>();
            if (panel != null)
            {
                panel.PointScreen(direction, pos, offset, size, lockOthers);
            }
        });
    }

    /// <summary>
    /// The guide to making a friend: with the friend panel open (Step_0) it points at the panel's
    /// add-friend button; once the add-friend page has opened (Step_1) the guide is done.
    /// </summary>
    public void task_GetFriend(GuideStep guideStep, BasePanel panel = null)
    {
        if (m_CurType != GuideType.GetFriend)
        {
            return;
        }
        if (guideStep == GuideStep.Step_1)
        {
            ExitGuide();
            return;
        }

        m_Step = (int)guideStep;
        if (panel == null)
        {
            return;
        }
        GameObject button = panel.gameObject.FindGameObjectInChildrenByName("AddFriend");
        Vector3 pos = Vector3.zero;
        Vector2 size = Vector2.zero;
        if (button != null && BasePanel.GetWidgetScreenPos(button.transform, ref pos, ref size))
        {
            TriggerGuidePointScreen(0, pos, Vector3.zero, size, true);
        }
    }
}
