using System;
using UnityEngine;

/// <summary>
/// Shows a web page in a web view over the panel it is on, inside insets from the screen's edges.
/// The view is shown while the panel is, and goes with it. Device keys pressed on the view (4 is
/// Back) come through OnWebReceivedKeyCode.
/// </summary>
public class WebViewController : MonoBehaviour
{
    public event Action<int> OnWebReceivedKeyCode;

    WebViewObject m_View;
    string m_Url;

    WebViewObject View
    {
        get
        {
            if (m_View == null)
            {
                m_View = gameObject.AddComponent<WebViewObject>();
                m_View.Init(KeyCodeHandler);
            }
            return m_View;
        }
    }

    /// <summary>
    /// Loads the page and shows the view.
    /// </summary>
    public void Load(string url)
    {
        m_Url = url;
        View.LoadURL(url);
        View.SetVisibility(isActiveAndEnabled);
    }

    /// <summary>
    /// The view's distance in pixels from each screen edge.
    /// </summary>
    public void SetInsets(int top, int left, int bottom, int right)
    {
        View.SetMargins(left, top, right, bottom);
    }

    void KeyCodeHandler(int keyCode)
    {
        if (OnWebReceivedKeyCode != null)
        {
            OnWebReceivedKeyCode(keyCode);
        }
    }

    void OnEnable()
    {
        if (m_View != null && m_Url != null)
        {
            m_View.SetVisibility(true);
        }
    }

    void OnDisable()
    {
        if (m_View != null)
        {
            m_View.SetVisibility(false);
        }
    }

    void OnDestroy()
    {
        if (m_View != null)
        {
            m_View.SetVisibility(false);
            Destroy(m_View);
        }
    }
}
