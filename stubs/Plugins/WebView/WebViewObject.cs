// Stand-in for the web view plug-in: a native view that shows a web page over the game, inside
// margins from the screen's edges. Nothing is fetched or drawn: the view records the pages it is
// asked to load, its margins and whether it is shown. PressKey is the host's: it delivers a
// device key (4 is Back) to the view, as the device would while the view is shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    Action<int> m_onKeyCode;
    readonly List<string> m_loaded = new List<string>();

    /// <summary>The page last asked for; null before any.</summary>
    public string Url { get; private set; }

    /// <summary>Every page asked for, in order.</summary>
    public IList<string> LoadedUrls { get { return m_loaded.AsReadOnly(); } }

    public bool Visible { get; private set; }

    public int MarginLeft { get; private set; }
    public int MarginTop { get; private set; }
    public int MarginRight { get; private set; }
    public int MarginBottom { get; private set; }

    /// <summary>onKeyCode receives the device keys pressed while the view is shown.</summary>
    public void Init(Action<int> onKeyCode)
    {
        m_onKeyCode = onKeyCode;
    }

    public void LoadURL(string url)
    {
        Url = url;
        m_loaded.Add(url);
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        MarginLeft = left;
        MarginTop = top;
        MarginRight = right;
        MarginBottom = bottom;
    }

    public void SetVisibility(bool visible)
    {
        Visible = visible;
    }

    /// <summary>The host's: a device key pressed; the view takes it only while shown.</summary>
    public void PressKey(int keyCode)
    {
        if (Visible && m_onKeyCode != null)
        {
            m_onKeyCode(keyCode);
        }
    }
}
