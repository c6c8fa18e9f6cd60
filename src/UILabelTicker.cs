using UnityEngine;

/// <summary>
/// Counts down on its label to EndTime (server seconds), e.g. "2Day" left, as the time goes; the
/// label is empty once the time has passed or while no end time is set.
/// </summary>
public class UILabelTicker : MonoBehaviour
{
    int mEndTime;
    UILabel mLabel;

    public int EndTime
    {
        get { return mEndTime; }
        set
        {
            mEndTime = value;
            Refresh();
        }
    }

    void Update()
    {
        Refresh();
    }

    void Refresh()
    {
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
            if (mLabel == null)
            {
                return;
            }
        }
        int left = mEndTime - Singleton<TimeManager>.instance.GetServerSeconds();
        mLabel.text = mEndTime > 0 && left > 0 ? DateTimeUtils.TimeFormat2(left) : string.Empty;
    }
}
