using SDO;
using UnityEngine;

/// <summary>
/// Shows on a role's body the VIP trail effect of the role's VIP level (VIPReader,
/// VIPTRAILEFFECT). The body stands for the local role until BindRoleId names another; a change of
/// the role's information brings the effect up to date.
/// </summary>
public class VipPlayerBridge : ObserverMonoBehaviour
{
    private long mRoleId;
    private int mEffectId;
    private int mEffectIndex = EffectManager.InvalidIndex;

    public static VipPlayerBridge Get(GameObject go)
    {
        VipPlayerBridge bridge = go.GetComponent<VipPlayerBridge>();
        if (bridge == null)
        {
            bridge = go.AddComponent<VipPlayerBridge>();
        }
        return bridge;
    }

    /// <summary>
    /// The role the body stands for.
    /// </summary>
    public long RoleId
    {
        get { return mRoleId != 0 ? mRoleId : SingletonMonoBehaviour<RoleManager>.instance.RoleId; }
    }

    public void BindRoleId(long roleId)
    {
        mRoleId = roleId;
        Refresh();
    }

    void Start()
    {
        observer.Add<PlayerPublicInfo>(SingletonMonoBehaviour<RoleManager>.instance.OnPlayerInfoChangeAction, OnPlayerInfoChange);
        Refresh();
    }

    private void OnPlayerInfoChange(PlayerPublicInfo info)
    {
        if (info != null && info.RoleID == RoleId)
        {
            Refresh();
        }
    }

    private int VipLevel
    {
        get
        {
            RoleManager roles = SingletonMonoBehaviour<RoleManager>.instance;
            if (roles.IsMe(RoleId))
            {
                return roles.RoleVipLevel;
            }
            PlayerPublicInfo info = roles.GetRoleInfoInCache(RoleId);
            return info != null ? info.VipLevel : 0;
        }
    }

    private void Refresh()
    {
        int effectId = VIPReader.GetVipValue(VIPConfigType.VIPTRAILEFFECT, VipLevel);
        EffectManager effects = SingletonMonoBehaviour<EffectManager>.instance;
        if (effectId == mEffectId && (effectId <= 0 || effects.EffectIsPlaying(mEffectIndex)))
        {
            return;
        }
        StopEffect();
        mEffectId = effectId;
        if (effectId > 0)
        {
            mEffectIndex = effects.PlayEffect(effectId, gameObject);
        }
    }

    private void StopEffect()
    {
        if (mEffectIndex != EffectManager.InvalidIndex && SingletonMonoBehaviour<EffectManager>.hasInstance())
        {
            SingletonMonoBehaviour<EffectManager>.instance.StopEffect(mEffectIndex);
        }
        mEffectIndex = EffectManager.InvalidIndex;
    }

    protected override void OnDestroy()
    {
        StopEffect();
        base.OnDestroy();
    }
}
