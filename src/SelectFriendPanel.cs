/*
 * Dialog that lists roles, either the player's friends or the players in the current waiting room,
 * filtered by a search box and sorted with online roles first. The user ticks one role or several
 * before confirming. Start reads okStr, uitype, cdTime and exceptList, so the settings an InitData
 * overload stores must be in place by then. Start builds friends through GetRoles, fills the
 * visible currentFriends through UpdateRoles and requests online states, whose reply redraws the
 * list. Selection lives on each IRoleData's selected flag, and ComfirmHandler collects the
 * selected ids from currentFriends and fires the stored callback once.
 */
using System;
using System.Collections.Generic;
using SDO;
using UnityEngine;
using System.Collections;

public class SelectFriendPanel : BaseDialogPanel
{
    public UIWrapContentEx friendList;
    public UIButton OKBtn;
    public UIInput searchInput;
    public UILabel BlankLabel;
    public GameObject maskPanel;
    public UILabel maskLabel;
    public UIScrollView scrollView;

    private UILabel OKBtnLabel;

    /// <summary>
    /// Used when multiterm is false; ComfirmHandler passes it the first selected id and then clears
    /// it.
    /// </summary>
    private Action<long> SingleSelectCallBack;
    /// <summary>
    /// Used when multiterm is true; it receives every selected id in currentFriends order and is
    /// cleared after one call.
    /// </summary>
    private Action<long[]> MultitermSelectCallBack;
    /// <summary>
    /// Run by CloseEx and by the OK path of the nothing-selected confirm box; Close alone does not
    /// run it.
    /// </summary>
    public Action CloseCallBack;

    /// <summary>
    /// False means single-select: OnSelect then clears every other role when one is ticked.
    /// </summary>
    private bool multiterm;

    /// <summary>
    /// Common view over friends and waiting-room players, so filtering, sorting, rendering and
    /// selection work the same for both sources.
    /// </summary>
    public interface IRoleData
    {
        long RoleId { get; }
        uint Gender { get; }
        string RoleName { get; }
        Int32 level { get; }
        bool selected { get; set; }
    }

    public class UIInitData
    {
        public Action<long> SingleSelectCallBack;
        public Action<long[]> MultitermSelectCallBack;
        public Action CloseCallBack;
        public string title;
        public string okLabel;
        public string maskLabel;
        public UIType type;
        /// <summary>
        /// Seconds counted down once per second by CDTimeCoroutine. While above zero the OK button
        /// is grayed and shows the remaining count.
        /// </summary>
        public float CDTime = 0;//读秒时间
        /// <summary>
        /// Role ids that GetRoles leaves out of the list.
        /// </summary>
        public long[] exceptList = null;
    }

    public class FriendRoleData : IRoleData
    {
        /// <summary>
        /// Selection is stored on the wrapper object. The same wrappers sit in both friends and
        /// currentFriends, so a tick survives changes to the search filter.
        /// </summary>
        bool mSelected = false;
        public FriendVO friendvo;
        public FriendRoleData(FriendVO friend)
        {
            this.friendvo = friend;
        }
        #region RoleData Members

        public long RoleId
        {
            get { return friendvo.RoleId; }
        }

        public uint Gender
        {
            get { return friendvo.gender; }
        }

        public string RoleName
        {
            get { return friendvo.NickName; }
        }

        public int level
        {
            // Here the level shown is the friendship level, not the player level.
            get { return friendvo.friendShip.level; }
        }

        public bool selected
        {
            get
            {
                return mSelected;
            }
            set
            {
                mSelected = value;
            }
        }

        #endregion
    }

    public class RoomDetailRoleData : IRoleData
    {
        bool mSelected = false;
        private RoleRoomDetail mDetail;
        public RoomDetailRoleData(RoleRoomDetail detail)
        {
            mDetail = detail;
        }
        #region RoleData Members

        public long RoleId
        {
            // The id comes from generalInfo, while Gender, name and level come from player.
            get { return mDetail.generalInfo.nRoleID; }
        }

        public uint Gender
        {
            get { return mDetail.player.Gender; }
        }

        public string RoleName
        {
            get { return mDetail.player.Nick; }
        }

        public int level
        {
            get { return mDetail.player.Level; }
        }

        public bool selected
        {
            get
            {
                return mSelected;
            }
            set
            {
                mSelected = value;
            }
        }

        #endregion
    }

    public enum UIType
    {
        Normal,
        RoomPlayers//等待室流出名单
    }

    /// <summary>
    /// Full unfiltered role list, rebuilt only in Start.
    /// </summary>
    private List<IRoleData> friends = new List<IRoleData>();
    /// <summary>
    /// Filtered and sorted view that rows, selection collection and confirm all index into.
    /// </summary>
    private List<IRoleData> currentFriends = new List<IRoleData>();
    private UIType uitype = UIType.Normal;

    /// <summary>
    /// Filled from the state reply; a role missing from it counts as offline.
    /// </summary>
    private Dictionary<long, SDO.OnlineState> roleStatesDic = new Dictionary<long, OnlineState>();
    private float cdTime = 0;

    /// <summary>
    /// Every listed role id, sent in one state request from Start.
    /// </summary>
    private List<long> WillGetOnlineStateRoleIds = new List<long>();
    private string okStr = string.Empty;

    private string maskMessage = string.Empty;
    private Int64[] exceptList = null;


    void InitData(UIData<Action<long>> selectCallBack)
    {
        multiterm = false;
        SingleSelectCallBack = selectCallBack.data;
    }

    void InitData(UIData<Action<long[]>> selectCallBack)
    {
        multiterm = true;
        MultitermSelectCallBack = selectCallBack.data;
    }

    /// <summary>
    /// If both callbacks are set the single-select one wins. If neither is set, the mode and
    /// callbacks already stored are kept.
    /// </summary>
    void InitData(UIData<UIInitData> data)
    {
        if (data.data.SingleSelectCallBack != null)
        {
            multiterm = false;
            SingleSelectCallBack = data.data.SingleSelectCallBack;
        }
        else if (data.data.MultitermSelectCallBack != null)
        {
            multiterm = true;
            MultitermSelectCallBack = data.data.MultitermSelectCallBack;
        }


        // A null okLabel leaves okStr empty, so Start falls back to the "OK" string-table item.
        if (data.data.okLabel != null)
            okStr = data.data.okLabel;


        // A null or empty mask message hides the mask panel in CheckMask.
        maskMessage = data.data.maskLabel;
        this.uitype = data.data.type;
        this.cdTime = data.data.CDTime;
        this.exceptList = data.data.exceptList;
        CloseCallBack = data.data.CloseCallBack;
    }

    void Start()
    {
        if (string.IsNullOrEmpty(okStr))
            okStr = Singleton<StringTableReader>.instance.GetItem("OK");
        OKBtnLabel = GameUtils.GetComponentInChildrenByName<UILabel>(OKBtn, "Label");
        // The row callback must be set before UpdateRoles calls ResetContent, which renders rows
        // through it.
        friendList.SortBasedOnScrollMovement();
        friendList.onInitializeItem = OnGoodsItem;

        friends.Clear();
        friends.AddRange(GetRoles());

        //search list
        WillGetOnlineStateRoleIds.Clear();
        foreach (IRoleData friend in friends)
        {
            WillGetOnlineStateRoleIds.Add(friend.RoleId);
        }

        // First pass runs before any state is known, so every role counts as offline and the sort
        // leaves no online group yet.
        UpdateRoles();

        EventDelegate.Add(OKBtn.onClick, new EventDelegate.Callback(this.ComfirmHandler));

        // The countdown coroutine starts only for a positive cooldown; otherwise InvFriendState at
        // the end shows the plain label.
        if (cdTime > 0)
        {
            StartCoroutine(CDTimeCoroutine());
        }

        EventDelegate.Add(searchInput.onChange, SearchInputChangeHandler);

        //好友在线状态获取
        StartCoroutine(GetRoleState(WillGetOnlineStateRoleIds.ToArray()));
        // The mask is hidden while dragging and re-shown by CheckMask when the drag ends.
        scrollView.onDragStarted += DragStartHandler;
        scrollView.onDragFinished += DragStopHandler;
        CheckMask();
        InvFriendState();
    }

    void DragStartHandler()
    {
        Utility.Hide(maskPanel);
    }

    void DragStopHandler()
    {
        CheckMask();
    }

    /// <summary>
    /// 检测逻辑放到这里，拖动逻辑一定要隐藏提示
    /// </summary>
    void CheckMask()
    {
        if (string.IsNullOrEmpty(maskMessage))
        {
            Utility.Hide(maskPanel);
        }
        else
        {
            Utility.Show(maskPanel, true);
            maskLabel.text = maskMessage;
        }
    }

    void SearchInputChangeHandler()
    {
        UpdateRoles();
    }

    void UpdateRoles()
    {
        // A role matches if the text equals its id in full or occurs anywhere in its name. For
        // example "12" matches role 12 and a name like "a12b", but not role 123 unless the name
        // contains it. Contains here is case-sensitive.
        string text = searchInput.value;
        currentFriends.Clear();
        if (string.IsNullOrEmpty(text))
        {
            currentFriends.AddRange(friends);
        }
        else
        {
            foreach (IRoleData role in friends)
            {
                if (role.RoleId.ToString() == text || role.RoleName.Contains(text))
                {
                    currentFriends.Add(role);
                }
            }
        }

        // Online roles move ahead of offline ones. Roles with the same status compare equal, and
        // List.Sort is not stable, so their order within a group is not kept.
        currentFriends.Sort(SortFunction);
        friendList.ResetContent(currentFriends.Count);

        // With no match, for example after a search term that hits nothing, the blank label is
        // shown instead of an empty list.
        if (currentFriends.Count <= 0)
        {
            Utility.Show(BlankLabel.gameObject, true);
        }
        else
        {
            Utility.Hide(BlankLabel.gameObject);
        }


    }



    /// <summary>
    /// 判断好友是否在线
    /// </summary>
    /// <returns></returns>
    bool IsOnLine(long roleId)
    {
        // Any state other than OnlineState_Offline counts as online; an id with no entry counts as
        // offline.
        if (roleStatesDic.ContainsKey(roleId) && roleStatesDic[roleId] != OnlineState.OnlineState_Offline)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns -1 when only a is online and 1 when only b is online; when both have the same status
    /// it returns 0.
    /// </summary>
    int SortFunction(IRoleData a, IRoleData b)
    {
        int result = 0;
        //在线排前面，不在线的排后面
        if (IsOnLine(a.RoleId) && !IsOnLine(b.RoleId))
        {
            result = -1;
        }
        else if (!IsOnLine(a.RoleId) && IsOnLine(b.RoleId))
        {
            result = 1;
        }
        return result;
    }

    IEnumerator CDTimeCoroutine()
    {
        // With cdTime 3 the button reads OK(3), then OK(2), then OK(1) a second apart. It then
        // drops to 0 and the last call shows the plain, ungrayed label.
        while (cdTime > 0)
        {
            InvFriendState();
            yield return new WaitForSeconds(1f);
            cdTime--;
        }
        InvFriendState();
    }


    List<IRoleData> GetRoles()
    {
        List<IRoleData> list = new List<IRoleData>();

        // The panel type picks the source; in both cases ids found in exceptList are skipped
        // through Array.IndexOf.
        switch (uitype)
        {
            case UIType.Normal:
                FriendVO[] vos = FriendManager.instance.GetAllFriends();
                foreach (FriendVO friend in vos)
                {
                    //有排除列表的时候需要排除
                    if (exceptList != null && Array.IndexOf(exceptList, friend.RoleId) >= 0)
                        continue;
                    list.Add(new FriendRoleData(friend));
                }
                break;
            case UIType.RoomPlayers:
                // In RoomPlayers mode the list is every player in the current waiting room.
                List<RoleRoomDetail> ds = WaitingRoomManager.instance.roomInfo.nRoomPlayers;
                foreach (RoleRoomDetail room in ds)
                {
                    //有排除列表的时候需要排除
                    if (exceptList != null && Array.IndexOf(exceptList, room.player.RoleID) >= 0)
                        continue;
                    list.Add(new RoomDetailRoleData(room));
                }
                break;
        }
        return list;
    }

    /// <summary>
    /// Use this instead of Close when the caller's close callback must run as well.
    /// </summary>
    public void CloseEx()
    {
        if (CloseCallBack != null)
            CloseCallBack();
        Close();
    }
    public override void Close()
    {
        // Clearing both callbacks makes sure nothing fires after the panel is closed.
        SingleSelectCallBack = null;
        MultitermSelectCallBack = null;
        base.Close();
    }

    public void ComfirmHandler()
    {
        List<long> ids = new List<long>();

        // Only currentFriends is scanned, so a ticked role hidden by the current search text is
        // not included.
        foreach (IRoleData data in currentFriends)
        {
            if (data.selected)
                ids.Add(data.RoleId);
        }

        //有选择的
        if (ids.Count > 0)
        {
            // In single-select mode OnSelect keeps at most one role ticked, so ids[0] is that
            // role.
            if (SingleSelectCallBack != null)
            {
                SingleSelectCallBack(ids[0]);
                SingleSelectCallBack = null;
            }

            if (MultitermSelectCallBack != null)
            {
                MultitermSelectCallBack(ids.ToArray());
                MultitermSelectCallBack = null;
            }
            Close();
        }
        else //没选择
        {
            // With nothing ticked, the player must confirm giving up. Only the OK result runs
            // CloseCallBack and closes; any other result keeps the dialog open.
            Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("no_friend_giveup"),
            delegate(MessageBoxManager.Result result)
            {
                if (result == MessageBoxManager.Result.OK)
                {
                    if (CloseCallBack != null)
                        CloseCallBack();
                    Close();
                }
            }
            , true);
        }
    }

    /// <summary>
    /// The row is named after its index before SetGoodsInfo fills it.
    /// </summary>
    void OnGoodsItem(GameObject go, int realIndex, int rowIndex)
    {
        if (realIndex < 0 || realIndex >= this.friends.Count)
            return;
        go.name = realIndex.ToString();

        SetGoodsInfo(go, realIndex);
    }

    public void SetGoodsInfo(GameObject go, int index)
    {
        // The index is checked against the filtered list, since that is what rows display.
        if (index < 0 || index >= this.currentFriends.Count)
            return;

        IRoleData data = currentFriends[index];
        if (data == null)
            return;

        // The "cb" toggle carries its role in UserData so OnSelect can find which role was
        // clicked.
        GameObject cb = go.transform.Find("cb").gameObject;

        UserData.Get(cb).obj = data;
        UIEventListener.Get(cb).onClick = OnSelect;

        UIToggle toggle = cb.GetComponent<UIToggle>();
        // Rows are reused while scrolling, so the toggle state is restored from the role's flag on
        // each render.
        toggle.Set(data.selected);

        UILabel levelLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "level");
        levelLabel.text = "LV." + data.level.ToString();

        UILabel roleNameLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "name");
        roleNameLabel.text = data.RoleName;

        UILabel stateLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "state");
        stateLabel.text = string.Empty;

        UISprite sexSprite = GameUtils.GetComponentInChildrenByName<UISprite>(go, "sex");
        // Any gender value other than female shows the boy sprite.
        if (data.Gender == (uint)Gender.Gender_Female)
        {
            sexSprite.spriteName = "girl";
        }
        else
        {
            sexSprite.spriteName = "boy";
        }

        UITexture icon = GameUtils.GetComponentInChildrenByName<UITexture>(go, "Texture");
        NGUIUtil.SetRolePhotoIcon(icon, data.RoleId);

        //亲密度
        UILabel IntimacyLabel = GameUtils.GetComponentInChildrenByName<UILabel>(go, "IntimacyLabel");
        // Friends show their own friendship text. Room players are looked up as friends and show
        // the "stranger" string when they are not one; other role types show nothing.
        if (data is FriendRoleData)
        {
            IntimacyLabel.text = (data as FriendRoleData).friendvo.FriendShipString;
        }
        else if (data is RoomDetailRoleData)
        {
            long roleId = (data as RoomDetailRoleData).RoleId;
            FriendVO vo = FriendManager.instance.GetFriendVO(roleId);
            IntimacyLabel.text = vo != null ? vo.FriendShipString : Singleton<StringTableReader>.instance.GetItem("stranger");
        }
        else
        {
            IntimacyLabel.text = string.Empty;
        }

        GameObject btn = GameUtils.FindGameObjectInChildrenByName(go, "GiveBtn");
        // The gift button is hidden, though its click handler and role parameter are still set.
        btn.SetActive(false);
        UIEventListener.Get(btn).onClick = GiveGiftToFriend;
        UIEventListener.Get(btn).parameter = data;


        bool isOnline = false;
        if (IsOnLine(data.RoleId))
        {
            isOnline = true;
        }
        // Offline rows have their labels, sex sprite and portrait grayed and show the "offline"
        // string.
        if (isOnline)
        {
            UIGrayWidget.Get(levelLabel.gameObject).Gray = false;
            UIGrayWidget.Get(roleNameLabel.gameObject).Gray = false;
            UIGrayWidget.Get(stateLabel.gameObject).Gray = false;
            UIGrayWidget.Get(sexSprite.gameObject).Gray = false;
            UIGrayWidget.Get(icon.gameObject).Gray = false;
            stateLabel.text = Singleton<StringTableReader>.instance.GetItem("online");
        }
        else
        {
            UIGrayWidget.Get(levelLabel.gameObject).Gray = true;
            UIGrayWidget.Get(roleNameLabel.gameObject).Gray = true;
            UIGrayWidget.Get(stateLabel.gameObject).Gray = true;
            UIGrayWidget.Get(sexSprite.gameObject).Gray = true;
            UIGrayWidget.Get(icon.gameObject).Gray = true;
            stateLabel.text = Singleton<StringTableReader>.instance.GetItem("offline");
        }
    }

    void GiveGiftToFriend(GameObject go)
    {
        IRoleData friend = (IRoleData)UIEventListener.Get(go).parameter;
        if (friend == null)
            return;
        FriendManager.instance.GiveGiftToFriend(friend.RoleId);
    }

    void OnSelect(GameObject go)
    {
        IRoleData data = (IRoleData)UserData.Get(go).obj;
        if (data == null)
            return;

        // The toggle's value has already changed when this runs, so true means the role was just
        // ticked.
        if (go.GetComponent<UIToggle>().value)
        {
            // In single-select mode, checking one role clears all the others, so at most one role
            // is selected at a time.
            if (!multiterm)
            {
                // Clears every role in the full list, not only the visible ones, so a hidden tick
                // cannot remain in single-select mode.
                foreach (IRoleData friend in friends)
                {
                    friend.selected = false;
                }
            }
            data.selected = true;
        }
        else
        {
            data.selected = false;
        }

        // Refreshes the OK button label and gray state.
        InvFriendState();
    }

    void InvFriendState()
    {
        // The shown seconds are cdTime truncated to an integer, so 2.5 is shown as 2.
        if (cdTime <= 0)
        {
            OKBtnLabel.text = okStr;
            UIGrayWidget.Get(OKBtn.gameObject).Gray = false;
        }
        else
        {
            if (cdTime > 0)
            {
                OKBtnLabel.text = string.Format("{0}({1})", okStr, (Int32)cdTime);
            }
            UIGrayWidget.Get(OKBtn.gameObject).Gray = true;
        }
    }

    IEnumerator GetRoleState(long[] roleIds)
    {
        COSGetRoleStateReq req = new COSGetRoleStateReq();
        // Asks for the states of all listed roles in one request.
        req.arrRoleID.AddRange(roleIds);
        WaitForResp<COSGetRoleStateReq, COSGetRoleStateResp> net = new WaitForResp<COSGetRoleStateReq, COSGetRoleStateResp>(req);

        yield return StartCoroutine(net);
        if (net.error == null)
        {
            // Ids and states are paired by position; ids past the end of arrState are skipped.
            for (int i = 0; i < net.resp.arrRoleID.Count; ++i)
            {
                if (net.resp.arrState.Count > i)
                {
                    Util.TryAddValue(roleStatesDic, net.resp.arrRoleID[i], net.resp.arrState[i]);
                }
            }
            // Redraws with the new states so online roles sort first and lose their gray.
            UpdateRoles();
        }
    }



}
