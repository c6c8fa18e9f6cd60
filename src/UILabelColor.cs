using UnityEngine;

/// <summary>
/// Keeps the colour a label was made with, so that code that tints the label (a VIP's name, a
/// state) can give it back with SetDefault.
/// </summary>
public class UILabelColor : MonoBehaviour
{
    UILabel mLabel;
    Color mDefault;

    public static UILabelColor Get(GameObject go)
    {
        UILabelColor comp = go.GetComponent<UILabelColor>();
        if (comp == null)
        {
            comp = go.AddComponent<UILabelColor>();
        }
        return comp;
    }

    void Awake()
    {
        mLabel = GetComponent<UILabel>();
        if (mLabel != null)
        {
            mDefault = mLabel.color;
        }
    }

    public void SetDefault()
    {
        if (mLabel != null)
        {
            mLabel.color = mDefault;
        }
    }
}
