/*
 * Shows a skip confirmation. SetSkipAction stores the description and the callback, and the skip
 * click closes the panel and then runs that callback. The callback is static, so the latest
 * SetSkipAction call decides what runs.
 */
using UnityEngine;
using System;

public class MissionSkipPanel:BaseDialogPanel
{
    public static Action Action_Skip;

    public GameObject skip;
    public UILabel desc;

    public void InitWidgets()
    {
        if (m_Inited)
            return;

        UIEventListener.Get(skip).onClick += (GameObject go) =>
        {
            Close();

            Action_Skip();
        };

        m_Inited = true;
    }

    void Start()
    {
        InitWidgets();
    }

    public void SetSkipAction( string descx, Action act )
    {
        Action_Skip = act;
        desc.text = descx;
    }
}
