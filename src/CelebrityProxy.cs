/*
 * Client-side state and server calls for a photo voting activity: fetching open activities,
 * signing up or changing a picture, loading player profiles page by page, and sending votes, some
 * of which spend items chosen in a donation panel. Each server call except GetScreenClickReq is a
 * coroutine that sends an ACSVoteStarsReq with a VoteActOpt code through WaitForResp and waits for
 * it. All but the vote request act only when there is no error and nErrorCode is 0.
 * GetEnmVoteActOptGetOpenActReq has to run first, because it fills m_VoteActInfoArr, which
 * GetVoteActInfo and the phase checks read, and it builds the page maps of player positions.
 * Results land in shared lists such as m_playerProfileArr and go to open panels looked up through
 * UIManager, while the donation rows in m_GuildDonateItems stay in step with the Celebrity panel
 * through the static events subscribed in the constructor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SDO;

/// <summary>
/// Held as a singleton; the phase checks below also reach it through
/// Singleton&lt;CelebrityProxy&gt;.instance.
/// </summary>
public class CelebrityProxy : Singleton<CelebrityProxy>
{
    public enum TabType
    {
        eTab_CelebrityMyInfoPanel,
        eTab_CelebrityRankPanel,
        eTab_CelebrityRedPanel,
        eTab_CelebrityRulePanel,
    }

    /// <summary>
    /// Subscribes to the static events raised by the Celebrity donation panel: a count step, the
    /// start of typed input, a request to redraw one row, and confirmation. Each constructed
    /// instance adds its own set of handlers, and none are removed here.
    /// </summary>
    public CelebrityProxy()
    {
        Celebrity.Action_NumberChanged += DonateItemNumberChanged;
        Celebrity.Action_BegingInput += DonateBeginInput;
        Celebrity.Action_ShowDonateItem+= ShowDonateItem;
        Celebrity.Action_Conform += ConformDonateItem;
    }

    /// <summary>
    /// Empties the head-list and combined profile lists; the page maps, idol and fan lists and
    /// donation rows keep their contents.
    /// </summary>
    public void Clear()
    {
        //clear here
        m_TopplayerProfileArr.Clear();
        m_playerProfileArr.Clear();
    }

    //RoleProfile
    private List<VoteActInfo> m_VoteActInfoArr;
    /// <summary>
    /// Activity index read by the page strings, IsZan, IsSign, IsVote and
    /// GetEnmVoteActOptGetInfoByIndex; a successful GetEnmVoteActOptGetMyProfileReq sets it to the
    /// requested index.
    /// </summary>
    public int ActIndex; //当前活动
    private VoteActPicState m_MyVoteActPicState;
    public VotePlayerProfile My_playerProfile
    {
        get
        {
            return my_playerProfile;
        }
    }
    /// <summary>
    /// Own profile from the last successful GetInfo request; null when the response did not contain
    /// the local role.
    /// </summary>
    private VotePlayerProfile my_playerProfile;

    public System.Action OnRefreshPanel;//刷新页面
    public List<VotePlayerProfile> m_playerProfileArr = new List<VotePlayerProfile>();//头榜和红人榜数据
    public List<VotePlayerProfile> m_TopplayerProfileArr = new List<VotePlayerProfile>();//头榜数据
    public List<VotePlayerProfile> m_IdolProfileArr = new List<VotePlayerProfile>();
    public List<VotePlayerProfile> m_FansProfileArr = new List<VotePlayerProfile>();
    public System.Action<bool> upDateRedInfo;
    public System.Action<bool> upDateRankInfo;
    public System.Action<long> searchRankInfo;

    public int RedPageIndex;
    /// <summary>
    /// -1 marks the head page with the top three; 0 and up index the pages of RankList.
    /// </summary>
    public int RankPageIndex = -1; // -1 头榜 0 1 2 3 4 5 6 7 8 9 10 11 

    /// <summary>
    /// Keyed by activity index, then page number; each page holds up to 10 positions into that
    /// activity's signed-in players. Rebuilt when GetEnmVoteActOptGetOpenActReq gets a non-empty
    /// activity list.
    /// </summary>
    private Dictionary<int, Dictionary<int, List<int>>> RedList = new Dictionary<int, Dictionary<int, List<int>>>();
    private Dictionary<int, Dictionary<int, List<int>>> RankList = new Dictionary<int, Dictionary<int, List<int>>>();
    /// <summary>
    /// Activity index to the first positions 0..2, fewer when fewer players signed in.
    /// </summary>
    private Dictionary<int, List<int>> RankTopList = new Dictionary<int, List<int>>();
    public Dictionary<int, Dictionary<int, List<int>>> m_RedList
    {
        get
        {
            return RedList;
        }
    }

    public Dictionary<int, Dictionary<int, List<int>>> m_RankList
    {
        get
        {
            return RankList;
        }
    }

    public Dictionary<int, List<int>> m_RankTopList
    {
        get
        {
            return RankTopList;
        }
    }
    
    /// <summary>
    /// Opens the management view for an activity by requesting the local role's own profile; the
    /// panel opens when that response arrives.
    /// </summary>
    public void ShowCelebrityMngPanel(int index)
    {
        List<long> ArrRoleID = new List<long>();
        ArrRoleID.Add(RoleManager.instance.RoleId);
        CoroutineProvider.instance.StartCoroutine(GetEnmVoteActOptGetMyProfileReq(index, ArrRoleID, VoteActOpt.EnmVoteActOpt_GetInfo));
    }

    /// <summary>
    /// Linear search on the activity's index field, returning the first match or null.
    /// m_VoteActInfoArr must already be set by GetEnmVoteActOptGetOpenActReq, since foreach over a
    /// null list throws.
    /// </summary>
    public VoteActInfo GetVoteActInfo(int index)
    {
        foreach (VoteActInfo info in m_VoteActInfoArr)
        {
            if (info.index == index)
            {
                return info;
            }
        }

        return null;
    }

    #region Donate
    /// <summary>
    /// One row of the donation panel: item id, how many the player owns, how many are chosen to
    /// give, and the per-item value taken from the server's nQuantity.
    /// </summary>
    private class DonateInfo
    {
        public int itemid;
        public int totalCount;
        public int donateCount;
        public int donateValue;
        public DonateInfo(int id_, int totalCount_, int donateCount_, int donateValue_)
        {
            this.itemid = id_;
            this.totalCount = totalCount_;
            this.donateCount = donateCount_;
            this.donateValue = donateValue_;
        }
    }
    /// <summary>
    /// Raised on confirm: turns every row with a positive chosen count into an ItemBase and sends
    /// them as a vote for RoleID, with index as the request's activity index. Rows at zero are left
    /// out, and with no row above zero no request is made. Example: rows chosen 0, 2 and 1 send two
    /// items with quantities 2 and 1.
    /// </summary>
    private void ConformDonateItem(int index, long RoleID)
    {
        List<ItemBase> itembases = new List<ItemBase>();
        foreach (DonateInfo item in m_GuildDonateItems)
        {
            if (item.donateCount <= 0)
                continue;
            ItemBase it = new ItemBase();
            it.nItemID = item.itemid;
            it.nQuantity = (uint)item.donateCount;
            itembases.Add(it);
        }
        if (itembases.Count == 0)
            return;
        CoroutineProvider.instance.StartCoroutine(GetEnmVoteActOptVoteReq(index, RoleID, itembases));
    }
    //捐赠
    public void ShowCelebrity(List<ItemBase> list,long RoleId,int Index)
    {
        // The rows are rebuilt inside the load callback, after the panel exists, so the panel is
        // sized to match m_GuildDonateItems, and the total starts at 0 because every new row
        // begins with a chosen count of 0.
        UIManager.instance.AddPanelStartAsync(UIPath.Celebrity, (go) =>
        {
            Celebrity panel = UIManager.instance.GetPanelComp<Celebrity>(UIPath.Celebrity);
            m_GuildDonateItems.Clear();
            int length = 0;
            foreach (var item in list)
            {
                // The owned count caps how many of this item can be chosen; the server quantity is
                // stored as the per-item value.
                int iCount = ItemProxy.instance.GetItemCountByItemID(item.nItemID);
                length++;
                m_GuildDonateItems.Add(new DonateInfo(item.nItemID, iCount, 0, (int)item.nQuantity));
            }
            panel.SetGuildSize(length, RoleId, Index);
            panel.SetCur(0);
        });
    }
    /// <summary>
    /// Step handler: adds iCount, which may be negative, to a row's chosen count, clamps it to
    /// 0..owned, then updates the panel total and redraws the row. Example: owned 5, chosen 4, step
    /// +3 gives 7, which is over 5, so ItemDropProxy.ItemDrop is called with the item id and the
    /// count is clamped to 5. Returns false only for an index outside the rows.
    /// </summary>
    private bool DonateItemNumberChanged(int index, int iCount)
    {
        DonateInfo txt = GetDonateInfo(index);
        if (txt == null)
            return false;
        int Cur = 0;
        Cur = GetAllItemsWealth(m_GuildDonateItems);
        if (txt.donateCount + iCount > txt.totalCount)
        {
            Singleton<ItemDropProxy>.instance.ItemDrop((uint)txt.itemid);
        }
        txt.donateCount = Mathf.Clamp(txt.donateCount + iCount, 0, txt.totalCount);
        Cur = GetAllItemsWealth(m_GuildDonateItems);
        Celebrity panel = UIManager.instance.GetPanelComp<Celebrity>(UIPath.Celebrity);
        if (panel != null)
        {
            panel.SetCur(Cur);
        }
        ShowDonateItem(index, -1);
        return true;
    }

    /// <summary>
    /// Panel total: the sum of value times chosen count. Example: values 10 and 2 with counts 3 and
    /// 5 give 30 + 10 = 40. A null list gives 0.
    /// </summary>
    private int GetAllItemsWealth(List<DonateInfo> DonateItems)
    {
        if (DonateItems == null)
            return 0;
        int iAllWealth = 0;
        foreach (DonateInfo item in DonateItems)
        {
            iAllWealth += item.donateValue * item.donateCount;
        }
        return iAllWealth;
    }
    /// <summary>
    /// Remembers the row in m_iCurDonateIndex, which DonateNumberChanged reads later, then opens
    /// the number board at pos; an index outside the rows does nothing.
    /// </summary>
    private void DonateBeginInput(int index, Vector3 pos)
    {
        if (index < 0 || index >= m_GuildDonateItems.Count)
            return;
        m_iCurDonateIndex = index;
        Singleton<NumberBoardProxy>.instance.BeginNumber(3, string.Empty, pos, new Vector3(30, 30, 0), DonateNumberChanged);
    }

    /// <summary>
    /// Number board callback for the row stored by DonateBeginInput. Text that fails to parse
    /// counts as 0, then the value is clamped to 0..owned and written back to the board so it shows
    /// the accepted count. Example: owned 5, typed 12 gives 5 on the board and in the row. Does
    /// nothing if the panel is closed or the stored row is out of range.
    /// </summary>
    void DonateNumberChanged(string value)
    {
        Celebrity panel = UIManager.instance.GetPanelComp<Celebrity>(UIPath.Celebrity);
        if (panel == null)
            return;
        int Cur = 0;
        int count = 0;
        int.TryParse(value, out count);
        DonateInfo s_item = GetDonateInfo(m_iCurDonateIndex);
        if (s_item == null)
            return;
        Cur = GetAllItemsWealth(m_GuildDonateItems);
        s_item.donateCount = Mathf.Clamp(count, 0, s_item.totalCount);
        Cur = GetAllItemsWealth(m_GuildDonateItems);
        panel.SetCur(Cur);
        ShowDonateItem(m_iCurDonateIndex, -1);
        Singleton<NumberBoardProxy>.instance.SetNumber(s_item.donateCount.ToString());
    }

    /// <summary>
    /// Redraws one row from its item data: name, icon, owned and chosen counts. Stops quietly if
    /// the panel is closed, the row index is out of range or ItemReader has no entry for the id.
    /// </summary>
    private void ShowDonateItem(int index, int deIndex)
    {
        Celebrity panel = UIManager.instance.GetPanelComp<Celebrity>(UIPath.Celebrity);
        if (panel == null)
            return;
        DonateInfo txt = GetDonateInfo(index);
        if (txt == null)
            return;
        ItemData item = Singleton<ItemReader>.instance.GetItem((uint)txt.itemid);
        if (item == null)
            return;
        string iconPath = StoreProxy.GetItemIconPath(item);
        string Name = StoreProxy.GetItemName(item);
        panel.SetDonateItem(index, Name, iconPath, txt.totalCount.ToString(), txt.donateCount.ToString(), (uint)txt.itemid);
    }

    /// <summary>
    /// Bounds-checked row lookup; out-of-range indices, including the initial -1, give null.
    /// </summary>
    private DonateInfo GetDonateInfo(int index)
    {
        if (index < 0 || index >= m_GuildDonateItems.Count)
            return null;
        return m_GuildDonateItems[index];
    }

    
    /// <summary>
    /// Sum of chosen counts across rows, without values; a null list gives 0.
    /// </summary>
    private int GetDonateCount(List<DonateInfo> DonateItems)
    {
        if (DonateItems == null)
            return 0;
        int iAllWealth = 0;
        foreach (DonateInfo item in DonateItems)
        {
            iAllWealth += item.donateCount;
        }
        return iAllWealth;
    }
    private List<DonateInfo> m_GuildDonateItems = new List<DonateInfo>();
    private int m_iCurDonateIndex = -1;
    #endregion

    //红人页
    public string GetRedPageIndex()
    {
        // One-based "page/total" for the red list; an activity without a map gives an empty
        // string. Example: RedPageIndex 1 with 3 pages gives "2/3".
        string num = string.Empty;
        if (RedList.ContainsKey(ActIndex))
        {
            num = string.Format("{0}/{1}", RedPageIndex + 1, RedList[ActIndex].Count);
        }
        return num;
    }
    //排行页
    public string GetRankPageIndex()
    {
        // The head page counts as page 1, so RankPageIndex -1 shows 1 and the total adds 1 to the
        // page count. Example: 25 players give ranks 3..24 in pages of 10, 10 and 2, so page index
        // 0 shows "2/4". Without a map for ActIndex the text stays "1/1".
        string num = "1/1";
        if (RankList.ContainsKey(ActIndex))
        {
            num = string.Format("{0}/{1}", RankPageIndex + 2, RankList[ActIndex].Count + 1);
        }
        return num;
    }
    /// <summary>
    /// For each activity, shuffles positions 0..signedInPlayersCount-1 and cuts them into pages of
    /// 10 under keys 0, 1, 2 and on. Example: 25 players give pages of 10, 10 and 5. With 0 players
    /// the activity gets an empty map, so GetRedPageIndex shows "1/0". Clearing first drops
    /// activities missing from the new list.
    /// </summary>
    private void SetRandList(List<VoteActInfo> info)
    {
        RedList.Clear();
        for (int i = 0; i < info.Count; i++)
        {
            Dictionary<int, List<int>> dic = new Dictionary<int, List<int>>();
            List<int> randList = GetRandomSequence2(info[i].signedInPlayersCount);
            int iCount = 0;
            int dicIndex = 0;
            while (iCount < randList.Count)
            {
                List<int> newList = new List<int>();
                for (int j = 0; j < 10; j++)
                {
                    if (iCount >= randList.Count)
                        break;
                    newList.Add(randList[iCount]);
                    iCount++;
                }
                dic[dicIndex] = newList;
                dicIndex++;
            }
            RedList[info[i].index] = dic;
        }
    }

      /// <summary>
      /// Builds a random order of 0..total-1 by inserting each next number at a random position
      /// from 0 up to the current length. Example for 3: [0], then 1 at position 0 gives [1,0],
      /// then 2 at position 1 gives [1,2,0]. A total of 0 or less gives an empty list.
      /// </summary>
      public static List<int> GetRandomSequence2(int total)
{
      System.Random r=new System.Random();
      List<int> list=new List<int>();
      for(int i=0;i<total;i++)
      {
        list.Insert(r.Next(list.Count + 1),i);
      }
      return list;
}


    /// <summary>
    /// Ranked pages per activity start at position 3, because positions 0..2 belong to the head
    /// list; each page holds up to 10 positions in order. Three or fewer players give an empty map.
    /// </summary>
    private void SetRankList(List<VoteActInfo> info)
    {
        RankList.Clear();
        for (int i = 0; i < info.Count; i++)
        {
            Dictionary<int, List<int>> dic = new Dictionary<int, List<int>>();
            int iCount = 3;
            int dicIndex = 0;
            while (iCount < info[i].signedInPlayersCount)
            {
                List<int> newList = new List<int>();
                for (int j = 0; j < 10; j++)
                {
                    if (iCount >= info[i].signedInPlayersCount)
                        break;
                    newList.Add(iCount);
                    iCount++;
                }
                dic[dicIndex] = newList;
                dicIndex++;
            }
            RankList[info[i].index] = dic;
        }
    }
    /// <summary>
    /// Head list per activity: positions 0, 1 and 2, cut short when fewer players signed in.
    /// Example: 2 players give [0, 1].
    /// </summary>
    private void SetRankTopList(List<VoteActInfo> info)
    {
        RankTopList.Clear();
        for (int i = 0; i < info.Count; i++)
        {
            List<int> newList = new List<int>();
            for (int j = 0; j < info[i].signedInPlayersCount; j++)
            {
                if (j > 2)//取前3个
                    break;
                newList.Add(j);
            }

            RankTopList[info[i].index] = newList;
        }
    }

    //--------------------------照片评选
    #region 星光之路
    public void ShowCelebrityPanel()
    {
        // Stops when CheckAndLoadPackage returns false for the UI package; otherwise the activity
        // list is fetched, and that response opens the panel.
        if (!SingletonMonoBehaviour<PreLoadManager>.instance.CheckAndLoadPackage(MultiExternalPackage.UI))
        {
            return;
        }
        CoroutineProvider.instance.StartCoroutine(GetEnmVoteActOptGetOpenActReq());
        
    }

    private void UpdateMyInfo()
    { 
    }

    private void UpdateRedTab()
    {
       }

    private void UpdateRankTab()
    {
       }
    #endregion

    /// <summary>
    /// Fetches profiles for the given positions in the current activity, using ActIndex as it
    /// stands.
    /// </summary>
    public void GetEnmVoteActOptGetInfoByIndex(List<int> ArrIndex)
    {
        CoroutineProvider.instance.StartCoroutine(GetEnmVoteActOptGetInfoByIndexReq(ActIndex, ArrIndex));
    }

    /// <summary>
    /// Hands m_playerProfileArr to the management panel when it is open; profile fetches and votes
    /// all end here, and m_playerProfileArr is what gets passed in every case.
    /// </summary>
    private void UpdateplayerProfile()
    { 
        CelebrityMngPanel panel = UIManager.instance.GetPanelComp<CelebrityMngPanel>(UIPath.CelebrityActPanel);
        if (panel != null)
        {
            panel.RefreshPanel(this.m_playerProfileArr);
        }
    }
    
    /// <summary>
    /// Back to the first red page and the head page of the ranking.
    /// </summary>
    public void ResetIndex()
    {
        RedPageIndex = 0;
        RankPageIndex = -1;
    }
    #region 星光大道

    //获取活动信息
    public IEnumerator GetEnmVoteActOptGetOpenActReq()
    {
        ACSVoteStarsReq req = new ACSVoteStarsReq() { opt = VoteActOpt.EnmVoteActOpt_GetOpenAct, roleID = RoleManager.instance.RoleId };

        WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp> net = new WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp>(req);

        yield return CoroutineProvider.instance.StartCoroutine(net);
        // m_VoteActInfoArr is overwritten even when the response list is null or empty. The page
        // maps are rebuilt and the panel opened only for a non-empty list, so with no activities
        // the old maps stay as they were.
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            m_VoteActInfoArr = net.resp.actInfos;
            if(m_VoteActInfoArr != null && m_VoteActInfoArr.Count > 0)
            {
                SetRandList(m_VoteActInfoArr);
                SetRankList(m_VoteActInfoArr);
                SetRankTopList(m_VoteActInfoArr);
            }
            if (m_VoteActInfoArr != null && m_VoteActInfoArr.Count > 0)
            {
                UIManager.instance.AddPanelStartAsync(UIPath.CelebrityPanel, (go) =>
                {
                    CelebrityPanel comp = go.GetComponent<CelebrityPanel>();
                    if (comp != null)
                    {
                        comp.InitView(m_VoteActInfoArr);
                    }
                });
            }
        }

        yield break;
    }

    //报名
    public IEnumerator GetEnmVoteActOptSignReq(int Index ,string url, string pictureID)
    {
        // Signs the local role up for activity Index with a picture URL and id. On success the own
        // profile is fetched again, which reopens the management panel, and the success text from
        // the string table is shown.
        ACSVoteStarsReq req = new ACSVoteStarsReq() {opt = VoteActOpt.EnmVoteActOpt_Sign, roleID = RoleManager.instance.RoleId, pictureURL = url, pictureID = pictureID, index = Index };

        WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp> net = new WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp>(req);

        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            List<long> RoleList = new List<long>();
            RoleList.Add(RoleManager.instance.RoleId);
            CoroutineProvider.instance.StartCoroutine(GetEnmVoteActOptGetMyProfileReq(Index, RoleList, VoteActOpt.EnmVoteActOpt_GetInfo));

            MessageBoxManager.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("CelebritySucess"));
        }

        yield break;
    }

    /// <summary>
    /// Fetches profiles for RoleIdArr in activity Index, and on success sets ActIndex to Index.
    /// With GetInfo the local role's profile is picked from the reply and the management panel is
    /// opened for Index; any other opt replaces m_playerProfileArr and refreshes the panel.
    /// </summary>
    public IEnumerator GetEnmVoteActOptGetMyProfileReq(int Index, List<long> RoleIdArr, VoteActOpt opt = VoteActOpt.EnmVoteActOpt_GetInfo)
    {
        ACSVoteStarsReq req = new ACSVoteStarsReq();
        req.roleID = RoleManager.instance.RoleId;
        req.opt = opt;
        req.index = Index;
        foreach (long ID in RoleIdArr)
        {
            req.arrRoleid.Add(ID);
        }

        WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp> net = new WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp>(req);

        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            ActIndex = Index;
            if (opt == VoteActOpt.EnmVoteActOpt_GetInfo) //请求自己信息
            {
                my_playerProfile = null;
                foreach (VotePlayerProfile s_profile in net.resp.playerProfile)
                {
                    if (s_profile.roleID == RoleManager.instance.RoleId)
                    {
                        my_playerProfile = s_profile;
                        break;
                    }
                }

                UIManager.instance.AddPanelStartAsync(UIPath.CelebrityActPanel, (go) =>
                {
                    CelebrityMngPanel comp = go.GetComponent<CelebrityMngPanel>();
                    if (comp != null)
                    {
                        comp.InitIndex(Index);
                        comp.m_CelebrityMyInfoPanel.RefreshPanel(null);
                    }
                });
            }
            //获取别人信息
            else
            {
                if (net.resp.playerProfile != null)
                {
                    // Takes the response's list object itself; a null list empties the current one
                    // in place instead.
                    m_playerProfileArr = net.resp.playerProfile;
                }
                else
                {
                    m_playerProfileArr.Clear();
                }
                UpdateplayerProfile();
            }
        }

        yield break;
    }

    //更新图片
    public IEnumerator GetEnmVoteActOptModifyPictureReq(int Index, string url, string pictureID)
    {
        // Same flow as signing up, but with ModifyPicture: on success the own profile is fetched
        // again and the success text is shown.
        ACSVoteStarsReq req = new ACSVoteStarsReq() { opt = VoteActOpt.EnmVoteActOpt_ModifyPicture, roleID = RoleManager.instance.RoleId, pictureURL = url, pictureID = pictureID, index = Index };

        WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp> net = new WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp>(req);

        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            if (net.resp.nErrorCode == 0)
            {
                List<long> RoleList = new List<long>();
                RoleList.Add(RoleManager.instance.RoleId);
                CoroutineProvider.instance.StartCoroutine(GetEnmVoteActOptGetMyProfileReq(Index, RoleList, VoteActOpt.EnmVoteActOpt_GetInfo));

                MessageBoxManager.instance.ShowMessage(Singleton<StringTableReader>.instance.GetItem("CelebritySucess"));
            }
        }
      
        yield break;
    }

    //投票目标是否为英雄
    public  void GetEnmVoteActOptGmVoteReq(int Index, long aimRoleID)
    {
        // Hero activities spend items: the usable items are fetched, which opens the donation
        // panel, and the vote is sent on confirm. Other types open the share panel for the target.
        // An unknown index does nothing.
        if (GetVoteActInfo(Index) != null)
        {
            if (GetVoteActInfo(Index).type == VoteActType.TYPE_HERO)
            {
                CoroutineProvider.instance.StartCoroutine(GetEnmVoteActOptGetMyUseItemReq(Index, aimRoleID));
            }
            else
            {
                CelebrityVote(aimRoleID);
            }
        }
       
    }


    //投票
    public IEnumerator GetEnmVoteActOptVoteReq(int Index, long aimRoleID, List<ItemBase> items)
    {

        // Sends the vote with the chosen items. On success the returned likes are written into the
        // target's entry in both the combined list and the head list, stopping at the first match
        // in each. The panel is refreshed whenever there is no transport error, even when
        // nErrorCode is not 0.
        ACSVoteStarsReq req = new ACSVoteStarsReq();
        req.opt = VoteActOpt.EnmVoteActOpt_GmVote;
        req.roleID = RoleManager.instance.RoleId;
        req.aimRoleID = aimRoleID;
        req.index = Index;
        foreach (ItemBase item in items)
            req.voteUseItem.Add(item);

        WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp> net = new WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp>(req);

        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null)
        {
            if (net.resp.nErrorCode == 0)
            {
                //更新红人信息
                if (m_playerProfileArr != null)
                {
                    foreach (VotePlayerProfile s_proifle in m_playerProfileArr)
                    {
                        if (s_proifle.roleID == aimRoleID)
                        {
                            s_proifle.likes = net.resp.likes;
                            break;
                        }
                    }
                }
                
                 //更新头榜信息
                if (m_TopplayerProfileArr != null)
                {
                    foreach (VotePlayerProfile s_proifle in m_TopplayerProfileArr)
                    {
                        if (s_proifle.roleID == aimRoleID)
                        {
                            s_proifle.likes = net.resp.likes;
                            break;
                        }
                    }
                }
            }
            UpdateplayerProfile();
        }
      
        yield break;
    }

    /// <summary>
    /// Fetches profiles for a list of positions, as stored in the page maps, for activity Index,
    /// and pushes them to the management panel.
    /// </summary>
    public IEnumerator GetEnmVoteActOptGetInfoByIndexReq(int Index, List<int> ArrIndex)
    {
        ACSVoteStarsReq req = new ACSVoteStarsReq();
        req.opt = VoteActOpt.EnmVoteActOpt_GetInfoByIndex;
        req.roleID = RoleManager.instance.RoleId;
        foreach (int AIndex in ArrIndex)
        {
            req.arrIndex.Add(AIndex);
        }
        req.index = Index;
        WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp> net = new WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp>(req);

        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            if (net.resp.playerProfile != null)
            {
                m_playerProfileArr = net.resp.playerProfile;
            }
            else
            {
                m_playerProfileArr.Clear();
            }
            UpdateplayerProfile();
        }

        yield break;
    }
    /// <summary>
    /// Same request as GetEnmVoteActOptGetInfoByIndexReq, but the result goes to the ranking tab's
    /// InitRankView, and nothing is stored unless the management panel is open.
    /// </summary>
    public IEnumerator GetTopEnmVoteActOptGetInfoByIndexReq(int Index, List<int> ArrIndex)
    {
        ACSVoteStarsReq req = new ACSVoteStarsReq();
        req.opt = VoteActOpt.EnmVoteActOpt_GetInfoByIndex;
        req.roleID = RoleManager.instance.RoleId;
        foreach (int AIndex in ArrIndex)
        {
            req.arrIndex.Add(AIndex);
        }
        req.index = Index;
        WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp> net = new WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp>(req);

        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            CelebrityMngPanel panel = UIManager.instance.GetPanelComp<CelebrityMngPanel>(UIPath.CelebrityActPanel);
            if (panel != null)
            {
                if (net.resp.playerProfile != null)
                {
                    m_playerProfileArr = net.resp.playerProfile;
                }
                else
                {
                    m_playerProfileArr.Clear();
                }
               
                panel.m_CelebrityRankPanel.InitRankView(m_playerProfileArr);
            }
        }

        yield break;
    }

    /// <summary>
    /// Fetches the local role's idols into m_IdolProfileArr; a null list in the reply empties it.
    /// </summary>
    public IEnumerator GetEnmVoteActOptGetMyIdolsReq(int Index)
    {
        ACSVoteStarsReq req = new ACSVoteStarsReq() { opt = VoteActOpt.EnmVoteActOpt_GetMyIDols , roleID = RoleManager.instance.RoleId, index = Index };

        WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp> net = new WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp>(req);

        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            if (net.resp.playerProfile != null)
            {
                m_IdolProfileArr = net.resp.playerProfile;
            }
            else
            {
                m_IdolProfileArr.Clear();
            }
            
            UpdateplayerProfile();
        }

        yield break;
    }
    /// <summary>
    /// Fetches the local role's followers into m_FansProfileArr; a null list in the reply empties
    /// it.
    /// </summary>
    public IEnumerator GetEnmVoteActOptGetMyFollowersReq(int Index)
    {
        ACSVoteStarsReq req = new ACSVoteStarsReq() { opt = VoteActOpt.EnmVoteActOpt_GetMyFollowers, roleID = RoleManager.instance.RoleId, index = Index };

        WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp> net = new WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp>(req);

        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            if (net.resp.playerProfile != null)
            {
                m_FansProfileArr = net.resp.playerProfile;
            }
            else
            {
                m_FansProfileArr.Clear();
            }
            UpdateplayerProfile();
        }

        yield break;
    }

    //获取使用道具                                      
    public IEnumerator GetEnmVoteActOptGetMyUseItemReq(int Index, long Roleid)
    {
        // Asks which items can be spent on a vote in activity Index; on success it opens the
        // donation panel for target Roleid with those items.
        ACSVoteStarsReq req = new ACSVoteStarsReq() { opt = VoteActOpt.EnmVoteActOpt_GetMyUseItem, index = Index };

        WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp> net = new WaitForResp<ACSVoteStarsReq, ACSVoteStarsResp>(req);

        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            ShowCelebrity(net.resp.voteUseItem, Roleid, Index);
        }

        yield break;
    }
    //参加活动
    public IEnumerator GetScreenClickReq()
    {
        // Sends a screen click request; if the reply lists prizes, LuckyDrawMngProxy shows them,
        // and an empty or null prize list shows nothing.
        ACSClickScreenReq req = new ACSClickScreenReq() ;

        WaitForResp<ACSClickScreenReq, ACSClickScreenResp> net = new WaitForResp<ACSClickScreenReq, ACSClickScreenResp>(req, true);

        yield return CoroutineProvider.instance.StartCoroutine(net);
        if (net.error == null && net.resp.nErrorCode == 0)
        {
            if (net.resp.prizeList != null && net.resp.prizeList.Count != 0)
            {
                CoroutineProvider.instance.StartCoroutine(LuckyDrawMngProxy.instance.ShowRewardView(net.resp.prizeList, 0.0f));
            }
        }
        yield break;
    }
    //分享
    public void CelebrityVote(long id)
    {
        // Opens the share panel and passes it the target role id once it has loaded.
        UIManager.instance.AddPanelAsync(UIPath.shareCelebrity, (go) =>
        {
            ShareCelebrity panel = UIManager.instance.GetPanelComp<ShareCelebrity>(UIPath.shareCelebrity);
            panel.SetHandler(id);
        });
    }
    #endregion
    //查看大图
    public void OpenBigImage(string szFileID, string szFileUrl)
    {
        // The viewer gets one-entry id and URL lists and starts at that URL.
        MessageBoxManager.ImageData imageData = new MessageBoxManager.ImageData();
        List<string> imageIds = new List<string>();
        List<string> imageUrls = new List<string>();
        imageIds.Add(szFileID);
        imageUrls.Add(szFileUrl);
        imageData.imageIds = imageIds;
        imageData.imageUrls = imageUrls;
        imageData.currentImageUrl = szFileUrl;
        MessageBoxManager.instance.ShowImage(imageData);
    }

    //活动类型是否为正在进行点赞
    public bool IsZan()
    {
        // The phase checks compare server seconds with the activity times from latest to earliest
        // and stop at the first time already passed, so the order of the ifs decides the answer.
        // With a strict >, the earlier phase still holds at the exact boundary second. This one is
        // true after voteStartTime until voteEndTime or disappearTime has passed, and reads
        // ActIndex.
        VoteActInfo info = Singleton<CelebrityProxy>.instance.GetVoteActInfo(ActIndex);
        int nCurSeverTime = Singleton<TimeManager>.instance.GetServerSeconds();
        if (info != null)
        {
            if (nCurSeverTime > info.disappearTime)
            {
                return false; //活动已结束,活动还未载入请求
            }
            if (nCurSeverTime > info.voteEndTime)
            {
                return false; //活动投票已结束
            }
            if (nCurSeverTime > info.voteStartTime)
            {
                 return true; //活动投票开始
            }
            if (nCurSeverTime > info.signStartTime)
            {
                 return false; //活动报名开始
            }

            if (nCurSeverTime > info.preStartTime)
            {
                 return false; //预热开始
            }
            return false;   //  预热开始前
        }
        else
        {
            return false;    //该玩家无法获取到活动
        }
    }

    //活动类型是否等待报名
    public bool IsWaitSign(int index)
    {
        // True after preStartTime up to and including signStartTime, with the later times not yet
        // passed; it uses the given index, not ActIndex. Example: preStart 100, signStart 200: at
        // 150 and at 200 it is true, at 201 it is false.
        VoteActInfo info = Singleton<CelebrityProxy>.instance.GetVoteActInfo(index);
        int nCurSeverTime = Singleton<TimeManager>.instance.GetServerSeconds();
        if (info != null)
        {
            if (nCurSeverTime > info.disappearTime)
            {
                return false; //活动已结束,活动还未载入请求
            }
            if (nCurSeverTime > info.voteEndTime)
            {
                return false; //活动投票已结束
            }
            if (nCurSeverTime > info.voteStartTime)
            {
                return false; //活动投票开始
            }
            if (nCurSeverTime > info.signStartTime)
            {
                return false; //活动报名开始
            }

            if (nCurSeverTime > info.preStartTime)
            {
                return true; //预热开始
            }
            return false;   //  预热开始前
        }
        else
        {
            return false;    //该玩家无法获取到活动
        }
    }

    //活动类型是否正在报名
    public bool IsSign()
    {
        // True after signStartTime up to voteStartTime, reading ActIndex; a missing activity gives
        // false.
        VoteActInfo info = Singleton<CelebrityProxy>.instance.GetVoteActInfo(ActIndex);
        int nCurSeverTime = Singleton<TimeManager>.instance.GetServerSeconds();
        if (info != null)
        {
            if (nCurSeverTime > info.disappearTime)
            {
                return false; //活动已结束,活动还未载入请求
            }
            if (nCurSeverTime > info.voteEndTime)
            {
                return false; //活动投票已结束
            }
            if (nCurSeverTime > info.voteStartTime)
            {
                return false; //活动投票开始
            }
            if (nCurSeverTime > info.signStartTime)
            {
                return true; //活动报名开始
            }

            if (nCurSeverTime > info.preStartTime)
            {
                return false; //预热开始
            }
            return false;   //  预热开始前
        }
        else
        {
            return false;    //该玩家无法获取到活动
        }
    }

    //活动类型是否正在投票
    public bool IsVote()
    {
        // Same test as IsZan: true after voteStartTime until voteEndTime or disappearTime has
        // passed.
        VoteActInfo info = Singleton<CelebrityProxy>.instance.GetVoteActInfo(ActIndex);
        int nCurSeverTime = Singleton<TimeManager>.instance.GetServerSeconds();
        if (info != null)
        {
            if (nCurSeverTime > info.disappearTime)
            {
                return false; //活动已结束,活动还未载入请求
            }
            if (nCurSeverTime > info.voteEndTime)
            {
                return false; //活动投票已结束
            }
            if (nCurSeverTime > info.voteStartTime)
            {
                return true; //活动投票开始
            }
            if (nCurSeverTime > info.signStartTime)
            {
                return false; //活动报名开始
            }

            if (nCurSeverTime > info.preStartTime)
            {
                return false; //预热开始
            }
            return false;   //  预热开始前
        }
        else
        {
            return false;    //该玩家无法获取到活动
        }
    }
}
