using UnityEngine;

/// <summary>
/// Keeps the bodies of the local role shown under its object (those whose VipPlayerBridge stands
/// for the local role) dressed as the role: when the role's outfit changes they wear it.
/// </summary>
public class MyAvatarShowProxy : ObserverMonoBehaviour
{
    void Awake()
    {
        observer.Add<PlayerPublicInfo>(SingletonMonoBehaviour<RoleManager>.instance.OnPlayerAvatarChangeAction, OnPlayerAvatarChange);
    }

    private void OnPlayerAvatarChange(PlayerPublicInfo info)
    {
        if (info == null || !SingletonMonoBehaviour<RoleManager>.instance.IsMe(info.RoleID))
        {
            return;
        }
        foreach (VipPlayerBridge bridge in GetComponentsInChildren<VipPlayerBridge>(true))
        {
            Player player = bridge.GetComponent<Player>();
            if (player != null && bridge.RoleId == info.RoleID)
            {
                player.Wear(info.avatarList, true);
            }
        }
    }
}
