/*
 * Announcement dialog that shows either a scroll list of text labels or a web page. Awake runs
 * InitWidgets once, guarded by m_Inited, then ShowContent. An empty NewsUrl from SDKManager
 * selects the label list built from NewsList; otherwise the text widgets are hidden and the URL
 * loads in the WebViewController fitted between two anchor objects. Closing by button or web key
 * runs OnExit, which destroys the panel and then calls the action stored by CallBack.
 */
using UnityEngine;
using sdolib;

public class GameAnnouncement : BaseDialogPanel {

    public GameObject m_Exit;
    public ScrollViewImpl m_ScrollViewImpl;  //滚动文本

    public System.Action closeAction;

    public GameObject m_WebPos1 = null;
    public GameObject m_WebPos2 = null;
    private WebViewController m_WebView = null;

    public GameObject AnnouncementTitle = null;
    public GameObject AnnouncementContent = null;


    public void InitWidgets()
    {
        if (m_Inited)
            return;

        UIEventListener.Get(m_Exit).onClick += OnExit;
        ClearScrollView();

        m_WebView = GetComponent<WebViewController>();
        if (m_WebView != null)
        {
            // Hooked only when the object has a WebViewController; without one, URL news hides the
            // text widgets and loads nothing.
            m_WebView.OnWebReceivedKeyCode += OnWebReceivedKeyCode;
        }
        
        m_Inited = true;
    }
    void OnExit(GameObject go)
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.GameAnnouncement, false, true);
        if (closeAction != null)
        {
            closeAction();
        }
    }

    void OnWebReceivedKeyCode(int keyCode)
    {
        // Key code 4 from the web view closes the panel the same way as the exit button.
        if (keyCode == 4)
        {
            OnExit(null);
        }
    }
    public void CallBack(System.Action back)
    {
        closeAction = back;
    }

    public void ClearScrollView()
    {
        m_ScrollViewImpl.Reset();
    }

    public void SetScrollViewLabel(string text, int iSpaceY, Color color, int iFontSize, UIWidget.Pivot pivot)
    {
        m_ScrollViewImpl.AddLabel(text, iSpaceY, color, iFontSize, pivot);
    }

    protected override void Awake()
    {
        base.Awake();
        InitWidgets();
        ShowContent();
       
    }

    public void ShowContent()
    {
        if (string.IsNullOrEmpty(SDKManager.instance.NewsUrl))
        {
            Utility.Show(AnnouncementTitle, true);
            Utility.Show(AnnouncementContent, true);
            // Clears earlier labels so repeated calls don't stack duplicates.
            ClearScrollView();
            foreach (var news in SDKManager.instance.NewsList)
            {
                SetScrollViewLabel(news.text, news.iSpaceY, news.color, news.iFontSize, news.align);
            }
        }
        else
        {
            Utility.Hide(AnnouncementTitle);
            Utility.Hide(AnnouncementContent);
            if (m_WebView != null)
            {
                SetWebInsets(m_WebView);
                m_WebView.Load(SDKManager.instance.NewsUrl);
            }
        }
    }
    public void SetWebInsets(WebViewController web)
    {
        Vector3 position1 = m_kCamera.WorldToScreenPoint(m_WebPos1.transform.position);
        Vector3 position2 = m_kCamera.WorldToScreenPoint(m_WebPos2.transform.position);
        DebugerLog.Log("position1 = " + position1.ToString());
        DebugerLog.Log("position2 = " + position2.ToString());
        DebugerLog.Log("Screen.width = " + Screen.width);
        DebugerLog.Log("Screen.height = " + Screen.height);
        //NGUI 不能使用简单的设定rect方式，只能使用px绝对值
        if (web != null)
        {
            // m_WebPos1 marks the top-left corner and m_WebPos2 the bottom-right; screen y grows
            // upward, so top is height minus y. On a 1280x720 screen with points (100, 650) and
            // (1180, 70), left, top, right and bottom are 100, 70, 100 and 70 before
            // GetAbsoluteX/Y conversion.
            int left = (int)UIManager.GetAbsoluteX(position1.x);
            int top = (int)UIManager.GetAbsoluteY(Screen.height - position1.y);
            int right = (int)UIManager.GetAbsoluteX((float)Screen.width - (int)position2.x);
            int buttom = (int)UIManager.GetAbsoluteY(position2.y);
            web.SetInsets(top, left, buttom, right);

        }
    }
}
