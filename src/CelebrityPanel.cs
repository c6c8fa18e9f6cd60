/*
 * Shows up to six vote activity cards, one per child of the scroll view's Grid. Awake builds a
 * GiftInfoUI for each of the first six children and wires its three buttons. InitView then fills
 * one card per VoteActInfo and hides the rest. Each card's SetInfo stores the activity index or
 * type on its buttons through UserData, which the panel's click handlers read back. SetInfo also
 * starts a coroutine that asks the server for the prize list and refills the card's wrap content,
 * whose cells are filled on demand through ItemOnGoodsItem.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SDO;

public class CelebrityPanel : BaseDialogPanel
{
    
    /// <summary>
    /// Number of card slots wired in Awake; the Grid needs at least this many children, since
    /// GetChild throws on an index past the last child.
    /// </summary>
    private int MAXCOUNT = 6;
    
    private List<VoteActInfo> m_VoteActInfoArr;
    
    /// <summary>
    /// Keyed by slot position 0..MAXCOUNT-1, so InitView can index it like a list.
    /// </summary>
    private Dictionary<int, GiftInfoUI> m_GiftInfoUI = new Dictionary<int, GiftInfoUI> ();
    public GameObject scrollview;
   
	public UITable m_tabel;

    public CelebrityPanel ()
    {
    }

    protected override void Awake ()
    {
        base.Awake ();
        for (int i = 0; i<MAXCOUNT; i++) {
            GameObject go = scrollview.transform.Find ("Grid").GetChild (i).gameObject;
            GiftInfoUI ui = new GiftInfoUI ();
            ui.Init (go);
            // The receive button gets the index that SetInfo stores from vo.index; both rule
            // buttons get the activity type.
            UIEventListener.Get (go.transform.Find ("receive").gameObject).onClick = BtnSeeClick;
            UIEventListener.Get (go.transform.Find ("actinfo").gameObject).onClick = BtnActInfoClick;
            UIEventListener.Get (go.transform.Find ("prizeinfo").gameObject).onClick = BtnPrizeInfoClick;
            
            m_GiftInfoUI.Add (i, ui);
        }

    }

    void BtnSeeClick (GameObject go)
    {
        // Reads back the activity index that GiftInfoUI.SetInfo stored on this button.
        int cardInfoId = (int)UserData.Get (go).obj;
        Singleton<CelebrityProxy>.instance.ShowCelebrityMngPanel (cardInfoId);
        // Closes this panel after asking the proxy to show the management panel.
        Close ();
    }
    void BtnActInfoClick (GameObject go)
    {
        int actId = (int)UserData.Get (go).obj;
    	// The rule key is this text plus the activity type number, e.g. type 2 gives
    	// "CelebrityPanel2".
    	Singleton<SystemProxy>.instance.ShowCommonRule("CelebrityPanel"+actId);
    }
    void BtnPrizeInfoClick (GameObject go)
    {
        int actId = (int)UserData.Get (go).obj;
		// Same pattern with the prize key, e.g. type 2 gives "CelebrityPrize2".
		Singleton<SystemProxy>.instance.ShowCommonRule("CelebrityPrize"+actId);
    }
    public void InitView (List<VoteActInfo> VoteActInfoArr)
    {
        m_VoteActInfoArr = VoteActInfoArr;
        // Loops over slots, not activities. With 3 activities, slots 0-2 are shown and filled and
        // slots 3-5 are hidden. Activities past the sixth are not shown.
        for (int i=0; i<m_GiftInfoUI.Count; i++) {
            if (i >= m_VoteActInfoArr.Count) {
                m_GiftInfoUI [i].Root.SetActive (false);
            } else {
                m_GiftInfoUI [i].Root.SetActive (true);
                m_GiftInfoUI [i].SetInfo (m_VoteActInfoArr [i]);
            }
        }
        // Lays the table out again, since shown and hidden slots change which children take space.
        m_tabel.repositionNow = true;
    }

    /// <summary>
    /// Holds one card's widgets; Init must run before SetInfo, which uses the cached labels and
    /// objects.
    /// </summary>
    public class GiftInfoUI
    {
        public GameObject Root;
        public UIWrapContentEx WrapContentEx;
        public GameObject btnreceive;
        public GameObject ActInfo;
        public GameObject PrizeInfo;
        
        public UILabel title;
        public UILabel time;
        public int Index;
        /// <summary>
        /// Starts empty, so the first ResetContent in SetInfo shows no cells until a server reply
        /// replaces the list.
        /// </summary>
        public List<ItemBase> prizelist = new List<ItemBase> ();
        public void Init (GameObject go)
        {
            
            WrapContentEx = go.transform.Find ("Scroll View/Grid").GetComponent<UIWrapContentEx> ();
            title = go.transform.Find ("title").GetComponent<UILabel> ();
            time = go.transform.Find ("time").GetComponent<UILabel> ();
            btnreceive = go.transform.Find ("receive").gameObject;
            ActInfo =  go.transform.Find ("actinfo").gameObject;
            PrizeInfo = go.transform.Find ("prizeinfo").gameObject;
            Root = go;
        }

        public void SetInfo (VoteActInfo vo)
        {
            
            // Once voting has started (start time earlier than server time), the card shows the
            // end time with the "CelebrityEnd" title. Before that it shows the start time with
            // "CelebrityStar". The date format itself comes from the string table.
            if (vo.voteStartTime < Singleton<TimeManager>.instance.GetServerSeconds ()) {
                time.text =DateTimeUtils.TimeFormat (vo.voteEndTime,
                                               Singleton<StringTableReader>.instance.GetItem ("yyyy-MM-dd HH:mm:ss"));
                
                title.text = Singleton<StringTableReader>.instance.GetItem ("CelebrityEnd");
                
            } else {
                time.text =DateTimeUtils.TimeFormat (vo.voteStartTime,
                                               Singleton<StringTableReader>.instance.GetItem ("yyyy-MM-dd HH:mm:ss"));
                
                title.text = Singleton<StringTableReader>.instance.GetItem ("CelebrityStar");
                
            }
            // The card texture is picked by activity type, e.g. type 3 loads
            // "Icon/activity/celebrity3".
            NGUIUtil.SetUITexturePath (Root.GetComponent<UITexture> (), "Icon/activity/celebrity" + (int)vo.type);
            

           // The gray state follows CelebrityProxy.IsWaitSign for this activity index.
           UIGrayWidget.Get( btnreceive).Gray =
                Singleton<CelebrityProxy>.instance.IsWaitSign (vo.index);
            // These are the values the panel's click handlers cast back: the index for the receive
            // button and the type for both rule buttons.
            UserData.Get (btnreceive).obj = vo.index;
            UserData.Get (ActInfo).obj = (int)vo.type;
            UserData.Get (PrizeInfo).obj = (int)vo.type;
            WrapContentEx.SortBasedOnScrollMovement ();

            // The callback is set before ResetContent so that the reset fills cells through
            // ItemOnGoodsItem.
            WrapContentEx.onInitializeItem =
                new UIWrapContentEx.OnInitializeItem(this.ItemOnGoodsItem);
            
            WrapContentEx.ResetContent (prizelist.Count, true,false);
            // Runs on CoroutineProvider because GiftInfoUI is a plain class and cannot start
            // coroutines itself.
            CoroutineProvider.instance.StartCoroutine (GetCelebrityPrizeReq (vo.index));
        }

        IEnumerator GetCelebrityPrizeReq (int Index)
        {
            WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp> net =
                new WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp> (new ACSVoteStarsReq
                                                                    { opt = VoteActOpt.EnmVoteActOpt_GmGetPrizeInfo, 
                                                                      index= Index, 
                                                                      roleID = SingletonMonoBehaviour<RoleManager>.instance.RoleId });
            
            yield return CoroutineProvider.instance.StartCoroutine (net);
            // The reply is applied only if the request has no error, the error code is zero and
            // the wrap content is still present.
            if (net.error == null && net.resp.nErrorCode == 0 && this != null && WrapContentEx != null) {
                if (net.resp.rankPrize != null  && net.resp.rankPrize.Count > 0) {
                    foreach (VoteRankPrize vo in net.resp.rankPrize) {
                        // Only a tier whose start is 1 is shown. If several match, the last one
                        // wins; if none matches, the list stays as it was.
                        if (vo.start == 1) {
                            prizelist = vo.prizeList;
                            WrapContentEx.ResetContent (prizelist.Count, true,false);
                            
                        }
                    }
                }
                
            }
            
        }

        public void ItemOnGoodsItem (GameObject go, int realIndex, int rowIndex)
        {
            // Cells whose index falls outside the current prize list are left untouched.
            if (realIndex < 0 || realIndex >= prizelist.Count) {
                return;
            }
            // The index reaches ItemSetGoodsInfo through the object's name, which that method
            // parses back with Convert.ToInt32.
            go.name =realIndex.ToString ();
            ItemSetGoodsInfo(go,prizelist);
			
        }
        
        
        void ItemSetGoodsInfo (GameObject go, List<ItemBase> list)
        {
            GameObject item = go;
            int realIndex = Convert.ToInt32(go.name);
            // If no item data exists, the method returns here and the cell keeps its previous text
            // and icon.
            ItemData itemData = Singleton<ItemReader>.instance.GetItem ((uint)list [realIndex].nItemID);
            UILabel lb = (UILabel)item.transform.Find ("num").GetComponent<UILabel> ();

            if (itemData == null) {
                return;
            }
            
            // For these use means the quantity text gets an "x" in front of the quantity
            // description; other items show the description alone.
            if (itemData.useMeans == GoodsUseMeans.EnmUseMeans_Count ||
                itemData.useMeans == GoodsUseMeans.EnmUseMeans_Trigger ||
                itemData.useMeans == GoodsUseMeans.EnmUseMeans_DayTimeProps ||
                itemData.useMeans == GoodsUseMeans.EnmUseMeans_WeekTimeProps ||
                itemData.useMeans == GoodsUseMeans.EnmUseMeans_MouthTimeProps) {
               
                lb.text = "x" + ItemProxy.GetItemQuantityDesc ((uint)list [realIndex].nItemID, (int)list [realIndex].nQuantity);
                
            } else {
                lb.text = ItemProxy.GetItemQuantityDesc ((uint)list [realIndex].nItemID, (int)list [realIndex].nQuantity);
            }

            GameObject iconSmall = (GameObject)item.transform.Find ("iconsmall").gameObject;
            // Because of the ItemTipsBridge check, the collider, tips bridge and drag component
            // are added only once per reused cell. The collider matches the texture size, and
            // UIDragScrollView lets drags on the icon still scroll the list.
            if (iconSmall.GetComponent<ItemTipsBridge> () == null) {
                iconSmall.AddComponent<BoxCollider> ().size =
                    new Vector3 (iconSmall.GetComponent<UITexture>().width,
                                     iconSmall.GetComponent<UITexture>().height, 1f);
                iconSmall.AddComponent<ItemTipsBridge> ().m_AvatarView = true;
                iconSmall.AddComponent<UIDragScrollView> ();
                iconSmall.GetComponent<ItemTipsBridge> ().m_RegardObject = iconSmall;
            }
            // The item id is written on every refresh, because the same cell is reused for
            // different prizes.
            UserData.Get (iconSmall.GetComponent<ItemTipsBridge> ().gameObject).obj = Convert.ToUInt32 (list [realIndex].nItemID);
                string iconPath = StoreProxy.GetItemIconPath (itemData);
                NGUIUtil.SetUITexturePath (iconSmall.GetComponent<UITexture> (), iconPath);
        }

    }
}
