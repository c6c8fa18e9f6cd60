using UnityEngine;

/// <summary>
/// Views stacked in one place of which one shows at a time: the serialized views, else the
/// children in order. The first shows until SetIndex shows another; NextView and PreView step
/// through them.
/// </summary>
public class StackView : MonoBehaviour
{
    public GameObject[] views = new GameObject[0];

    int mIndex = -1;

    void Awake()
    {
        if (mIndex < 0)
        {
            SetIndex(0);
        }
    }

    /// <summary>
    /// Shows the view at the index and hides the others; an index out of range does nothing.
    /// </summary>
    public void SetIndex(int index)
    {
        GameObject[] all = Views();
        if (index < 0 || index >= all.Length)
        {
            return;
        }
        mIndex = index;
        for (int i = 0; i < all.Length; ++i)
        {
            if (all[i] != null)
            {
                all[i].SetActive(i == index);
            }
        }
    }

    public void NextView()
    {
        SetIndex(mIndex + 1);
    }

    public void PreView()
    {
        SetIndex(mIndex - 1);
    }

    GameObject[] Views()
    {
        if (views == null || views.Length == 0)
        {
            views = new GameObject[transform.childCount];
            for (int i = 0; i < views.Length; ++i)
            {
                views[i] = transform.GetChild(i).gameObject;
            }
        }
        return views;
    }
}
