using System.Collections;
using UnityEngine;

public class WebAdPanel : BaseDialogPanel
{
    public GameObject m_Exit;

    public System.Action closeAction;

    WebViewController m_WebView;//useWindow模式网页

    //useWindow模式时产生圆角黑边，加入占位图
    public GameObject m_WebPos1;
    public GameObject m_WebPos2;

    ArrayList webUrls = new ArrayList();

    public void InitWidgets()
    {
        if (m_Inited)
        {
            return;
        }
        UIEventListener.Get(m_Exit).onClick += OnExit;

        m_WebView = GetComponent<WebViewController>();

        if (m_WebView != null)
        {
            m_WebView.OnWebReceivedKeyCode += OnWebReceivedKeyCode;
        }

        m_Inited = true;
    }

    void OnExit(GameObject go)
    {
        if (webUrls.Count > 0)
        {
            m_WebView.Load(webUrls[0] as string);
            webUrls.RemoveAt(0);
            return;
        }

        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.WebAdPanel);

        if (closeAction != null)
            closeAction();
    }

    void OnWebReceivedKeyCode(int keyCode)
    {
        if (keyCode == 4)   //Back
        {
            OnExit(null);
        }
    }

    public void CallBack(System.Action back)
    {
        closeAction = back;
    }

    protected override void Awake()
    {
        base.Awake();

        InitWidgets();
    }


    public void ShowContent(ArrayList urls)
    {
        webUrls.Clear();
        webUrls.AddRange(urls);

        if (m_WebView != null)
        {
            SetWebInsets(m_WebView);

            m_WebView.Load(webUrls[0] as string);
            webUrls.RemoveAt(0);
        }
    }

    public override void Close()
    {
        base.Close();
        Singleton<HintProxy>.instance.ShowNext(true);
    }

    public void SetWebInsets(WebViewController web)
    {
        Vector3 position1 = m_kCamera.WorldToScreenPoint(m_WebPos1.transform.position);
        Vector3 position2 = m_kCamera.WorldToScreenPoint(m_WebPos2.transform.position);

        sdolib.DebugerLog.Log("position1 = " + position1.ToString());
        sdolib.DebugerLog.Log("position2 = " + position2.ToString());

        sdolib.DebugerLog.Log("Screen.width = " + Screen.width);
        sdolib.DebugerLog.Log("Screen.height = " + Screen.height);
        if (web != null)
        {
#if UNITY_IPHONE
			web.SetInsets((int)(UIManager.GetAbsoluteY(Screen.height - position1.y)), (int)UIManager.GetAbsoluteX(position1.x), (int)(UIManager.GetAbsoluteY(position2.y)), (int)UIManager.GetAbsoluteX(Screen.width - (int)position2.x) );
#else
            int x = (int)UIManager.GetAbsoluteX(position1.x);
            int y = (int)UIManager.GetAbsoluteY(Screen.height - position1.y);
            int right = (int)UIManager.GetAbsoluteX(Screen.width - (int)position2.x);
            int bottom = (int)UIManager.GetAbsoluteY(position2.y);

            web.SetInsets(y, x, bottom, right);
#endif
        }
    }
}
