using System;
using UnityEngine;

/// <summary>
/// The share gift page: one row of prizes for each share reached, a share button that opens the
/// share view of the role, and a top-up button.
/// </summary>
public class ShareGift : ActGiftPage
{
    public GameObject m_RechangeBtn;
    public GameObject m_ShareBtn;
    /// <summary>
    /// A reached tier's claim, by activity entry id.
    /// </summary>
    public static event Action<int> Action_Reveive;
    /// <summary>
    /// The top-up button (0: top up).
    /// </summary>
    public static event Action<int> Action_Rechange;

    protected override Action<int> Reveive { get { return Action_Reveive; } }

    protected override void Awake()
    {
        base.Awake();
        UIEventListener.Get(m_RechangeBtn).onClick = (go) => Raise(Action_Rechange, 0);
        UIEventListener.Get(m_ShareBtn).onClick = (go) =>
        {
            RoleManager role = SingletonMonoBehaviour<RoleManager>.instance;
            ShareProxy.ShowScreenshotView(role.RoleGender, role.RoleAvatars, m_Desc.text, 1f);
        };
    }
}
