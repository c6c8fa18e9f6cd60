using System.Collections;
using UnityEngine;

/// <summary>
/// Shows 3D models in the UI: the models go under target on layer, and the view's camera draws
/// that layer into this object's texture. DelayShow hides the view and shows it again after a
/// delay of game time, so that a model is seen only once it is dressed.
/// </summary>
public class UIShow3D : MonoBehaviour
{
    /// <summary>
    /// The layer the view's camera draws; the models shown are put on it.
    /// </summary>
    public int layer;

    /// <summary>
    /// What the view shows: the object the models are made under, or a model itself.
    /// </summary>
    public GameObject target;

    bool mShown = true;

    public void DelayShow(float delay)
    {
        StopAllCoroutines();
        SetShown(false);
        if (delay > 0f && gameObject.activeInHierarchy)
        {
            StartCoroutine(ShowLater(delay));
        }
        else
        {
            SetShown(true);
        }
    }

    IEnumerator ShowLater(float delay)
    {
        yield return new WaitForSeconds(delay);
        SetShown(true);
    }

    /// <summary>
    /// A wait cut short by the object going inactive ends when it comes back.
    /// </summary>
    void OnEnable()
    {
        if (!mShown)
        {
            SetShown(true);
        }
    }

    void SetShown(bool shown)
    {
        mShown = shown;
        foreach (Camera cam in GetComponentsInChildren<Camera>(true))
        {
            cam.enabled = shown;
        }
        foreach (UITexture view in GetComponents<UITexture>())
        {
            view.enabled = shown;
        }
        if (shown && target != null)
        {
            SetLayer(target.transform);
        }
    }

    void SetLayer(Transform t)
    {
        t.gameObject.layer = layer;
        for (int i = 0; i < t.childCount; ++i)
        {
            SetLayer(t.GetChild(i));
        }
    }
}
