using System;
using UnityEngine;

/// <summary>
/// The store lobby: one entrance for each store. A tap on an entrance reports its StoreType
/// through Action_SelectStore, which StoreLobbyProxy assigns.
/// </summary>
public class StoreLobbyPanel : BaseDialogPanel
{
    public static Action<StoreType> Action_SelectStore;

    public GameObject m_Normal;
    public GameObject m_Welfare;
    public GameObject m_Prest;
    public GameObject m_Black;
    public GameObject m_Avatar;
    public GameObject m_Guild;
    public GameObject m_Achievement;
    public GameObject m_Close;

    protected override void Awake()
    {
        base.Awake();
        Listen(m_Normal, StoreType.Normal);
        Listen(m_Welfare, StoreType.Welfare);
        Listen(m_Prest, StoreType.Prest);
        Listen(m_Black, StoreType.Black);
        Listen(m_Avatar, StoreType.Avatar);
        Listen(m_Guild, StoreType.Guild);
        Listen(m_Achievement, StoreType.Achievement);
        UIEventListener.Get(m_Close).onClick = go => Close();
    }

    void Listen(GameObject entrance, StoreType type)
    {
        UIEventListener.Get(entrance).onClick = go =>
        {
            if (Action_SelectStore != null)
            {
                Action_SelectStore(type);
            }
        };
    }

    /// <summary>
    /// Plays the entrances' opening animation from its start.
    /// </summary>
    public void Play()
    {
        foreach (UITweener tweener in GetComponentsInChildren<UITweener>(true))
        {
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
    }
}
