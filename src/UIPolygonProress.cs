using UnityEngine;

/// <summary>
/// A radar chart: a polygon with one corner per value, each corner as far from the centre as its
/// value (0 to 1) of the widget's half size.
/// </summary>
public class UIPolygonProress : UIWidget
{
    float[] mProgresses = new float[0];

    /// <summary>
    /// The values, one per corner, each kept between 0 and 1.
    /// </summary>
    public float[] progresses
    {
        get { return mProgresses; }
        set
        {
            mProgresses = value == null ? new float[0] : new float[value.Length];
            for (int i = 0; i < mProgresses.Length; ++i)
            {
                mProgresses[i] = Mathf.Clamp01(value[i]);
            }
            MarkAsChanged();
        }
    }
}
