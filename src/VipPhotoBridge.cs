using UnityEngine;

/// <summary>
/// Frames a role's head photo for its VIP level: a "VipFrame" sprite ("vip" + level) drawn over the
/// photo at its size, shown from level 1 up.
/// </summary>
public class VipPhotoBridge : MonoBehaviour
{
    const string FrameName = "VipFrame";
    const string FrameSpritePrefix = "vip";

    private int mVipLevel;
    private UISprite mFrame;

    public static VipPhotoBridge Get(GameObject go)
    {
        VipPhotoBridge bridge = go.GetComponent<VipPhotoBridge>();
        if (bridge == null)
        {
            bridge = go.AddComponent<VipPhotoBridge>();
        }
        return bridge;
    }

    public int VipLevel
    {
        get { return mVipLevel; }
        set
        {
            mVipLevel = value;
            Refresh();
        }
    }

    private void Refresh()
    {
        if (mFrame == null)
        {
            if (mVipLevel <= 0)
            {
                return;
            }
            mFrame = NGUITools.AddWidget<UISprite>(gameObject);
            mFrame.name = FrameName;
            UIWidget photo = GetComponent<UIWidget>();
            if (photo != null)
            {
                mFrame.width = photo.width;
                mFrame.height = photo.height;
            }
        }
        mFrame.spriteName = FrameSpritePrefix + mVipLevel;
        Utility.Show(mFrame.gameObject, mVipLevel > 0);
    }
}
