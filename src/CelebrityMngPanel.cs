/*
 * Runs a tabbed dialog for a voting activity. Each of the four tab buttons sets TabState, and
 * every set calls Refresh. Refresh hides all three sub-panels and the rule view, then shows the
 * one that matches the tab and asks the CelebrityProxy singleton for that tab's data. Refresh also
 * points OnRefreshPanel at the visible sub-panel's RefreshPanel, so a profile list passed to this
 * dialog's RefreshPanel reaches whichever tab is showing. InitIndex copies the activity type into
 * all three sub-panels and loads art and rule text for that type, and Close hands control back to
 * the proxy's celebrity panel.
 */
using System;
using System.Collections.Generic;
using SDO;
using UnityEngine;

public class CelebrityMngPanel : BaseDialogPanel
{
    public CelebrityMyInfoPanel m_CelebrityMyInfoPanel;
    public CelebrityRankPanel m_CelebrityRankPanel;
    public CelebrityRedPanel m_CelebrityRedPanel;
    public GameObject m_CelebrityRule;
    public SimpleToggle m_TabToggle; //选项卡
    public GameObject m_BG;
    public GameObject m_Close;
    public GameObject tab_CelebrityMyInfoPanel;
    public GameObject tab_CelebrityRankPanel;  //选项卡上的排行榜
    public GameObject tab_CelebrityRedPanel; 
    public GameObject m_ActInfo; //选项卡上的活动详情
    public UILabel desc;
    /// <summary>
    /// Forwarding target that Refresh sets for the my-info, red and rank tabs; the rule tab leaves
    /// it unchanged, so it stays null until one of those three has been shown.
    /// </summary>
    public Action<List<VotePlayerProfile>> OnRefreshPanel;
    private VoteActInfo m_VoteActInfo;
    private CelebrityProxy.TabType mTabState;
    /// <summary>
    /// The setter calls Refresh even when the same tab is set again, so clicking the current tab
    /// again sends that tab's request again.
    /// </summary>
    public CelebrityProxy.TabType TabState
    {
        get{
            return mTabState;
        }
        set{
            mTabState = value;
            Refresh();
        }
    }





	/// <summary>
	/// Refresh runs here with mTabState still at its enum default, because no tab has been clicked
	/// yet.
	/// </summary>
	protected override void Awake ()
	{
	    base.Awake();
        UIEventListener.Get(tab_CelebrityMyInfoPanel).onClick = delegate (GameObject go)
        {
            TabState = CelebrityProxy.TabType.eTab_CelebrityMyInfoPanel;
        }; 
        UIEventListener.Get(tab_CelebrityRankPanel).onClick = delegate(GameObject go)   //排行榜
        {
            TabState = CelebrityProxy.TabType.eTab_CelebrityRankPanel;
        }; 
        UIEventListener.Get(tab_CelebrityRedPanel).onClick = delegate(GameObject go)
        {
            TabState = CelebrityProxy.TabType.eTab_CelebrityRedPanel;
        };
        UIEventListener.Get(m_ActInfo).onClick = delegate (GameObject go)
        {
            TabState = CelebrityProxy.TabType.eTab_CelebrityRulePanel;
        };
	    Refresh();
        Singleton<CelebrityProxy>.instance.ResetIndex();
        
	}
   
    /// <summary>
    /// The passed index is replaced by the current activity's type cast to int; if the proxy has no
    /// activity for ActIndex, nothing changes. Example: a type whose value is 2 loads the textures
    /// whose paths end in 2 and the string key "CelebrityRule2".
    /// </summary>
    public void InitIndex(int index)
    {
        if (Singleton<CelebrityProxy>.instance.GetVoteActInfo(Singleton<CelebrityProxy>.instance.ActIndex)!=null)
        {
             index = (int)Singleton<CelebrityProxy>.instance.GetVoteActInfo(Singleton<CelebrityProxy>.instance.ActIndex).type;
             m_CelebrityMyInfoPanel.Index = index;
             m_CelebrityRankPanel.Index = index;
             m_CelebrityRedPanel.Index = index;
             NGUIUtil.SetUITexturePath(m_BG.GetComponent<UITexture>(), "Icon/activity/CelebrityMngPanelBG" + index);
             NGUIUtil.SetUITexturePath(m_Close.GetComponent<UITexture>(), "Icon/activity/CelebrityMngPanelClose" + index);
             NGUIUtil.SetUITexturePath(m_CelebrityRule.GetComponent<UITexture>(), "Icon/activity/CelebrityRulePane" + index);
             desc.text = Singleton<StringTableReader>.instance.GetItem("CelebrityRule" + index);
        }
        

    }
	public void Refresh()
	{
	    // Everything is hidden first so that only the selected tab's content ends up visible.
	    m_CelebrityMyInfoPanel.gameObject.SetActive(false);
	    m_CelebrityRedPanel.gameObject.SetActive(false);
	    m_CelebrityRankPanel.gameObject.SetActive(false);

        Utility.Hide(m_CelebrityRule);
        //在各个时间 还有些功能位控制不能执行
       m_VoteActInfo= Singleton<CelebrityProxy>.instance.GetVoteActInfo(Singleton<CelebrityProxy>.instance.ActIndex);
        // Server seconds are compared with the activity's phase times from the latest to the
        // earliest, so the first branch that matches is the furthest phase reached.
        int second = Singleton<TimeManager>.instance.GetServerSeconds();
	    if (m_VoteActInfo!=null)
	    {
            if (second > m_VoteActInfo.disappearTime)
            {
            }
            else if (second > m_VoteActInfo.voteEndTime)
            {
            }
            else if (second > m_VoteActInfo.voteStartTime)
            {
            }
            else if (second > m_VoteActInfo.signStartTime)
            {
                // During the sign-up phase, and the preview phase below, the rank, red and
                // activity-info tab buttons are hidden; the later phases change nothing here.
                Utility.Hide(tab_CelebrityRankPanel);
                Utility.Hide(tab_CelebrityRedPanel);
                Utility.Hide(m_ActInfo);
            }
            else if (second > m_VoteActInfo.preStartTime)
            {
                Utility.Hide(tab_CelebrityRankPanel);
                Utility.Hide(tab_CelebrityRedPanel);
                Utility.Hide(m_ActInfo);
            }
	    }
        // The own profile is requested with a one-element list holding the local role id, and the
        // panel is redrawn at once from whatever m_playerProfileArr currently holds.
        if (TabState == CelebrityProxy.TabType.eTab_CelebrityMyInfoPanel)
        {
            m_TabToggle.ToggleButton(0);
            OnRefreshPanel = m_CelebrityMyInfoPanel.RefreshPanel;
            m_CelebrityMyInfoPanel.gameObject.SetActive(true);
            List<long> ids = new List<long>();
            ids.Add(SingletonMonoBehaviour<RoleManager>.instance.RoleId);
            SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGetMyProfileReq(Singleton<CelebrityProxy>.instance.ActIndex, ids, VoteActOpt.GetMyProfile));
		    RefreshPanel(Singleton<CelebrityProxy>.instance.m_playerProfileArr);
        }
        else if (TabState == CelebrityProxy.TabType.eTab_CelebrityRedPanel)
        {            
            m_TabToggle.ToggleButton(1);
            OnRefreshPanel = m_CelebrityRedPanel.RefreshPanel;
            m_CelebrityRedPanel.gameObject.SetActive(true);
            // m_RedList maps activity index to page index to an id list; a request is made only
            // when both keys exist, so a page that is not there sends nothing.
            Dictionary<int, Dictionary<int, List<int>>> temp = Singleton<CelebrityProxy>.instance.m_RedList;
            if(temp.ContainsKey(Singleton<CelebrityProxy>.instance.ActIndex))
            {
                if (temp[Singleton<CelebrityProxy>.instance.ActIndex].ContainsKey(Singleton<CelebrityProxy>.instance.RedPageIndex))
                {
                Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGetInfoByIndex(temp[Singleton<CelebrityProxy>.instance.ActIndex][Singleton<CelebrityProxy>.instance.RedPageIndex]);
                }
            }
        }
        else if (TabState == CelebrityProxy.TabType.eTab_CelebrityRankPanel)
        {
            m_TabToggle.ToggleButton(2);
            OnRefreshPanel = m_CelebrityRankPanel.RefreshPanel;
            m_CelebrityRankPanel.gameObject.SetActive(true);
            // A RankPageIndex of -1 selects the top list kept per activity in m_RankTopList; any
            // other value is looked up as a page in m_RankList, in the same way as the red tab.
            if (Singleton<CelebrityProxy>.instance.RankPageIndex == -1) //top
            {
                if (Singleton<CelebrityProxy>.instance.m_RankTopList.ContainsKey(Singleton<CelebrityProxy>.instance.ActIndex))
                {
                SingletonMonoBehaviour<CoroutineProvider>.instance.StartCoroutine(Singleton<CelebrityProxy>.instance.GetTopEnmVoteActOptGetInfoByIndexReq(Singleton<CelebrityProxy>.instance.ActIndex, Singleton<CelebrityProxy>.instance.m_RankTopList[Singleton<CelebrityProxy>.instance.ActIndex]));
                }
            }
            else
            {
                 Dictionary<int, Dictionary<int, List<int>>> temp = Singleton<CelebrityProxy>.instance.m_RankList;
                if (temp.ContainsKey(Singleton<CelebrityProxy>.instance.ActIndex) )
                {
                    if (temp[Singleton<CelebrityProxy>.instance.ActIndex].ContainsKey(Singleton<CelebrityProxy>.instance.RankPageIndex))
                    {
                    Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGetInfoByIndex(temp[Singleton<CelebrityProxy>.instance.ActIndex][Singleton<CelebrityProxy>.instance.RankPageIndex]);
                    }
                }
            }
			
        }
        else
        {
			// Any other tab value, the rule tab included, shows the rule view. Toggle positions 0
			// to 3 map to my-info, red, rank and rule in that order.
			m_TabToggle.ToggleButton(3);
            Utility.Show(m_CelebrityRule, true);
        }
	}


        public override void Close()
		{        
			base.Close();
            Singleton<CelebrityProxy>.instance.ShowCelebrityPanel();
		}
        /// <summary>
        /// Hands the list to whichever sub-panel Refresh last selected; if no target is set yet,
        /// the list is dropped.
        /// </summary>
        public void RefreshPanel( List<VotePlayerProfile> m_playerProfileArr)
        {
            if (OnRefreshPanel != null)
            {
                OnRefreshPanel(m_playerProfileArr);
            }
		}

}
