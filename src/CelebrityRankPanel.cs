/*
 * Shows the vote ranking of the current activity in two views: a top-three view built from the
 * children of "rank", and a paged list of ten entries from the scroll view's Grid.
 * CelebrityProxy.RankPageIndex picks the view: -1 means top three, 0 and up are list pages. The
 * page buttons move that index through the proxy's m_RankList and ask the proxy for the role ids
 * of the new page. RefreshPanel then fills whichever view the index selects. Each entry stores its
 * VotePlayerProfile on its buttons through UserData for the vote, picture and info handlers, and
 * Update clears a selected toggle once the selection moves away.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using SDO;

public class CelebrityRankPanel : BaseDialogPanel
{
    
    /// <summary>
    /// Ten list slots per page; the rank numbers in InitView also use a literal ten per page.
    /// </summary>
    private int MAXCOUNT = 10;
    /// <summary>
    /// Number of top-three slots read from "rank"; that transform needs at least this many
    /// children.
    /// </summary>
    private int RANK = 3;
    
    /// <summary>
    /// Keys are slot positions: 0..RANK-1 here and 0..MAXCOUNT-1 in m_GiftInfoUI, so both can be
    /// indexed like lists.
    /// </summary>
    private Dictionary<int, RankUI> m_RankUI = new Dictionary<int, RankUI> ();
    private Dictionary<int, GiftInfoUI> m_GiftInfoUI = new Dictionary<int, GiftInfoUI> ();

    public int Index;
    public GameObject scrollview;
    public GameObject m_search;
    public GameObject m_RankThree;
    public GameObject m_pageUp;
    public GameObject m_pageDown;
    public UILabel PageIndex;
    /// <summary>
    /// The entry toggle clicked last; Update turns it off once the selection leaves it.
    /// </summary>
    UIToggle currentToggle;
    /// <summary>
    /// Holds one top-three slot. Its picture and info handlers read the profile that SetInfo
    /// stores, so SetInfo must have run before those buttons work.
    /// </summary>
    public class RankUI
    {
        public GameObject Root;
        public GameObject zan;
        public GameObject SeebtnSee;
        public GameObject SeebtnInfo;
       
        public UILabel num;
        public UILabel name;
        public long   Roleid;
        public UITexture Icon;
                
        public void Init (GameObject go)
        {
            num = go.transform.Find ("Label").GetComponent<UILabel> ();
            name = go.transform.Find ("name/name").GetComponent<UILabel> ();
            Icon = go.transform.Find ("iconsmall").GetComponent<UITexture> ();
            zan = go.transform.Find ("zan").gameObject;
			SeebtnSee = go.transform.Find("seebtn/See").gameObject;
            SeebtnInfo = go.transform.Find("seebtn/info").gameObject;
			UIEventListener.Get(SeebtnSee).onClick = delegate(GameObject Seebtn_) {
				// The cast expects the VotePlayerProfile that SetInfo stored on this button.
				VotePlayerProfile vpp = (VotePlayerProfile)UserData.Get (Seebtn_).obj;
				Singleton<CelebrityProxy>.instance.OpenBigImage(vpp.pictureID, vpp.pictureURL);
			};
            UIEventListener.Get (SeebtnInfo).onClick = delegate(GameObject Seebtn_) {
                VotePlayerProfile vpp = (VotePlayerProfile)UserData.Get (Seebtn_).obj;
                SingletonMonoBehaviour<RoleManager>.instance.ShowSimplePlayerInfo(vpp.roleID,SourceChannel.EnmSrcCh_ACT | SourceChannel.EnmSrcCh_SimpleInfo_CelebrityRank);
            };
            Root = go;
        }
        
        public void SetInfo (VotePlayerProfile vo)
        {
            
            // The same profile goes on all three buttons, so each handler finds it, including the
            // vote handler wired in Awake.
            UserData.Get (zan).obj = vo;
            UserData.Get (SeebtnInfo).obj = vo;
            UserData.Get (SeebtnSee).obj = vo;
            num.text = vo.likes.ToString ();
			UISetUITexturePath.Get(Icon.gameObject).SetPic(vo.pictureID, vo.pictureURL);
            NGUIUtil.SetRoleName (name, vo.roleID);
			// The vote button is grayed whenever IsZan returns false.
			UIGrayWidget.Get(zan).Gray = 
				! Singleton<CelebrityProxy>.instance.IsZan ();
            // The vote button's look depends on the current activity's type. Individual activities
            // show the Sprite child with right-aligned "praise" text; other types hide it and
            // center "Topraise". Without activity info, the button keeps its previous look.
            VoteActInfo voteInfo = 
				Singleton<CelebrityProxy>.instance.GetVoteActInfo (Singleton<CelebrityProxy>.instance.ActIndex);
			if(voteInfo != null)
			{
				if(voteInfo.type == VoteActType.VoteActType_INDIVIDUAL)
				{
					Utility.Show(zan.transform.Find("Sprite").gameObject);
					zan.transform.Find("num").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("praise");
					zan.transform.Find("num").GetComponent<UIWidget>().pivot = UIWidget.Pivot.Right;
				}
				else
				{
					Utility.Hide(zan.transform.Find("Sprite").gameObject);
					zan.transform.Find("num").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("Topraise");
					zan.transform.Find("num").GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
				}
			}

        }
        
        
    }

    /// <summary>
    /// Holds one list entry. Unlike RankUI it also shows a rank number, and its vote button is the
    /// "Sprite (1)" child, which Awake wires.
    /// </summary>
    public class GiftInfoUI
    {
        public GameObject Root;
        public GameObject zan;
        
        public UILabel num;
        public UILabel name;
        public long   Roleid;
        public UITexture Icon;
        public UILabel Ranknum;
        public List<ItemBase> prizelist = new List<ItemBase> ();
        public GameObject SeebtnSee;
        public GameObject SeebtnInfo;
        
        public void Init (GameObject go)
        {
            
            
            num = go.transform.Find ("zannum").GetComponent<UILabel> ();
            name = go.transform.Find ("Sprite/num").GetComponent<UILabel> ();
            Icon = go.transform.Find ("iconsmall").GetComponent<UITexture> ();
            zan = go.transform.Find ("Sprite (1)").gameObject;
            Ranknum = go.transform.Find ("num").GetComponent<UILabel> ();
			SeebtnSee = go.transform.Find("seebtn/See").gameObject;
            SeebtnInfo = go.transform.Find("seebtn/info").gameObject;
			UIEventListener.Get(SeebtnSee).onClick = delegate(GameObject Seebtn_) {
				VotePlayerProfile vpp = (VotePlayerProfile)UserData.Get (Seebtn_).obj;
				Singleton<CelebrityProxy>.instance.OpenBigImage(vpp.pictureID, vpp.pictureURL);
			};
            UIEventListener.Get (SeebtnInfo).onClick = delegate(GameObject Seebtn_) {
                VotePlayerProfile vpp = (VotePlayerProfile)UserData.Get (Seebtn_).obj;

                SingletonMonoBehaviour<RoleManager>.instance.ShowSimplePlayerInfo(vpp.roleID,SourceChannel.EnmSrcCh_ACT | SourceChannel.EnmSrcCh_SimpleInfo_CelebrityRank);
            };
            Root = go;
        }
        
        /// <summary>
        /// The index argument is the rank number computed in InitView; it is shown as given.
        /// </summary>
        public void SetInfo (VotePlayerProfile vo, int index)
        {
			UserData.Get (SeebtnInfo).obj = vo;
            UserData.Get (SeebtnSee).obj = vo;
            UserData.Get (zan).obj = vo;
            num.text = vo.likes.ToString ();
            Ranknum.text = index.ToString ();
			UISetUITexturePath.Get(Icon.gameObject).SetPic(vo.pictureID, vo.pictureURL);
			UIGrayWidget.Get(zan).Gray = 
				! Singleton<CelebrityProxy>.instance.IsZan ();
            NGUIUtil.SetRoleName (name, vo.roleID);
            VoteActInfo voteInfo = 
				Singleton<CelebrityProxy>.instance.GetVoteActInfo (Singleton<CelebrityProxy>.instance.ActIndex);
            if (voteInfo != null) {
                if (voteInfo.type == VoteActType.VoteActType_INDIVIDUAL) {
                    Utility.Show (zan.transform.Find ("Sprite").gameObject);
					zan.transform.Find("num").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("praise");
					zan.transform.Find("num").GetComponent<UIWidget>().pivot = UIWidget.Pivot.Right;
                } else {
                    Utility.Hide (zan.transform.Find ("Sprite").gameObject);
					zan.transform.Find("num").GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("Topraise");
					zan.transform.Find("num").GetComponent<UIWidget>().pivot =  UIWidget.Pivot.Center;
                }
            }
            
        }

    }
    
    /// <summary>
    /// Builds the ten list holders and the three top-three holders, wiring vote and toggle clicks
    /// on each. It then wires the page and search buttons and picks the starting view from
    /// RankPageIndex.
    /// </summary>
    protected override void Awake ()
    {
        base.Awake ();
        for (int i = 0; i<MAXCOUNT; i++) {
            GameObject go = scrollview.transform.Find ("Grid").GetChild (i).gameObject;
            GiftInfoUI ui = new GiftInfoUI ();
            ui.Init (go);
            // Sends a vote for this entry's role in the current activity, using the profile stored
            // by SetInfo.
            UIEventListener.Get (go.transform.Find ("Sprite (1)").gameObject).onClick = delegate(GameObject go_) {
                VotePlayerProfile playerInfo = (VotePlayerProfile)UserData.Get (go_).obj;
				Singleton<CelebrityProxy>.instance.
					GetEnmVoteActOptGmVoteReq( Singleton<CelebrityProxy>.instance.ActIndex,playerInfo.roleID);
            };
            // Remembers the clicked entry's toggle so Update can turn it off later.
            UIEventListener.Get(go).onClick = delegate(GameObject go_) {
                UIToggle nowToggle = go_.GetComponent<UIToggle>();
                currentToggle = nowToggle;
            };
            m_GiftInfoUI.Add (i, ui);
        }
        
        for (int i = 0; i<RANK; i++) {
            GameObject go = base.transform.Find ("rank").GetChild (i).gameObject;
            RankUI ui = new RankUI ();
            ui.Init (go);
            UIEventListener.Get (go.transform.Find ("zan").gameObject).onClick = delegate(GameObject go_) {
                VotePlayerProfile playerInfo = (VotePlayerProfile)UserData.Get (go_).obj;
				Singleton<CelebrityProxy>.instance.
					GetEnmVoteActOptGmVoteReq( Singleton<CelebrityProxy>.instance.ActIndex,playerInfo.roleID);
                
            };
            UIEventListener.Get(go).onClick = delegate(GameObject go_) {
                UIToggle nowToggle = go_.GetComponent<UIToggle>();
                currentToggle = nowToggle;
            };
            m_RankUI.Add (i, ui);
        }
        // Moves forward only if m_RankList holds a page RankPageIndex+1 for the current activity,
        // then requests that page's role id list; e.g. from -1 with page 0 present it goes to 0.
        // The views switch when RefreshPanel runs with the new index.
        UIEventListener.Get (m_pageDown).onClick = delegate(GameObject go) {
            Dictionary<int,Dictionary<int,List<int>>> RankList = Singleton<CelebrityProxy>.instance.m_RankList;

            if (RankList.ContainsKey (Singleton<CelebrityProxy>.instance.ActIndex) &&
                RankList [Singleton<CelebrityProxy>.instance.ActIndex].ContainsKey (Singleton<CelebrityProxy>.instance.RankPageIndex + 1)) {
                
                Singleton<CelebrityProxy>.instance.RankPageIndex++;
                
                Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGetInfoByIndex (RankList[Singleton<CelebrityProxy>.instance.ActIndex] [Singleton<CelebrityProxy>.instance.RankPageIndex]);

            }
            
        };
        // Moves back one page when that page exists for the current activity, and requests its
        // role id list.
        UIEventListener.Get (m_pageUp).onClick = delegate(GameObject go) {
            Dictionary<int,Dictionary<int,List<int>>> RankList = Singleton<CelebrityProxy>.instance.m_RankList;
            if (RankList.ContainsKey (Singleton<CelebrityProxy>.instance.ActIndex)) {
                if (RankList [Singleton<CelebrityProxy>.instance.ActIndex].ContainsKey (Singleton<CelebrityProxy>.instance.RankPageIndex - 1)) {
                    Singleton<CelebrityProxy>.instance.RankPageIndex--;
                
                    Singleton<CelebrityProxy>.instance.
						GetEnmVoteActOptGetInfoByIndex (RankList[Singleton<CelebrityProxy>.instance.ActIndex] [Singleton<CelebrityProxy>.instance.RankPageIndex]);
                } else if (Singleton<CelebrityProxy>.instance.RankPageIndex == 0) {
                    Singleton<CelebrityProxy>.instance.RankPageIndex--;
                    PageIndex.text =  Singleton<CelebrityProxy>.instance.GetRankPageIndex ();
                    Utility.Hide (scrollview);
                    Utility.Show (m_RankThree, true);
                }
            }
        };
        
        UIEventListener.Get (m_search).onClick = delegate(GameObject go) {
            ShowSignBoxRoleID ();
        };
        
        // A panel opened with index -1 starts on the top-three view.
        if (Singleton<CelebrityProxy>.instance.RankPageIndex == -1) {
            Utility.Hide (scrollview);
            Utility.Show (m_RankThree, true);
        }
        PageIndex.text =  Singleton<CelebrityProxy>.instance.GetRankPageIndex ();
    }
    public void InitView (List<VotePlayerProfile> VoteActInfoArr)
    {
        for (int i=0; i<m_GiftInfoUI.Count; i++) {
            if (i >= VoteActInfoArr.Count) {
                m_GiftInfoUI [i].Root.SetActive (false);
            } else {
                m_GiftInfoUI [i].Root.SetActive (true);
                // The rank number for slot i on page p is i + p*10 + 4, e.g. page 0 slot 0 shows 4
                // and page 1 slot 2 shows 16.
                m_GiftInfoUI [i].SetInfo (VoteActInfoArr [i], i + Singleton<CelebrityProxy>.instance.RankPageIndex * 10 + 4);
            }
        }
    }
    /// <summary>
    /// Fills the top three from the first entries of info and hides slots without one; e.g. two
    /// profiles hide the third slot.
    /// </summary>
    public void InitRankView (List<VotePlayerProfile> info)
    {
        for (int i=0; i<m_RankUI.Count; i++) {
            if (i >= info.Count) {
                m_RankUI [i].Root.SetActive (false);
            } else {
                m_RankUI [i].Root.SetActive (true);
                m_RankUI [i].SetInfo (info [i]);
            }
        }
    }
    public void RefreshPanel (List<VotePlayerProfile> info)
    {
        // Only a list page switches views here. At -1, only the top-three slots are filled, and
        // the switch back to that view is left to the page-up handler and Awake.
        if (Singleton<CelebrityProxy>.instance.RankPageIndex != -1) {
            Utility.Show (scrollview, true);
            Utility.Hide (m_RankThree);
            InitView (info);
        } else {
            InitRankView (info);
        }
        PageIndex.text =Singleton<CelebrityProxy>.instance.GetRankPageIndex ();
    }
	
	
	/// <summary>
	/// Clears the remembered toggle once the UI selection moves off it.
	/// </summary>
	private void Update()
	{
		if (currentToggle != null)
		{
			if (UICamera.selectedObject != null)
			{
				// While the selection is inside the toggle's hierarchy, the toggle stays on.
				if (NGUITools.IsChild(currentToggle.transform, UICamera.selectedObject.transform))
				{
					return;
				}
			}
			
			// Any other selection, including none, turns the toggle off and forgets it.
			if (currentToggle.gameObject != UICamera.selectedObject)
			{
				currentToggle.value = false;
				currentToggle = null;
			}
		}
	}
    
    public void ShowSignBoxRoleID ()
    {
        // The entered text is parsed as a 64-bit role id. It is sent as a one-item list in a
        // profile request for the current activity, and that request is run as a coroutine on
        // CoroutineProvider.
        Singleton<MessageBoxManager>.instance.ShowNumberInputBox (Singleton<StringTableReader>.instance.GetItem ("RoleInfo_RoleId"), string.Empty, 10, delegate(string str) {
            Int64 roleId = Convert.ToInt64 (str);
            List<Int64> roleidList = new List<Int64> ();
            roleidList.Add (roleId);
			CoroutineProvider.instance.StartCoroutine(Singleton<CelebrityProxy>.instance.GetEnmVoteActOptGetMyProfileReq(Singleton<CelebrityProxy>.instance.ActIndex, roleidList, SDO.VoteActOpt.EnmVoteActOpt_GmGetProfile));
        });
    }
}
