using UnityEngine;

/// <summary>
/// A tip box TooltipsManager makes and places; each kind of box fills its own widgets.
/// </summary>
public class TipsBox : MonoBehaviour
{
    /// <summary>
    /// The box's frame: placement measures it, and a second box is placed against it.
    /// </summary>
    public UIWidget background;

    /// <summary>
    /// Shows the box; a box with a main text shows a non-empty text there.
    /// </summary>
    public virtual void Show(string text = "")
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
