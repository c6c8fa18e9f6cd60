/*
 * Runs a social screen with two trees, a private chat area, a mail list and a stamina-exchange
 * view. friendTree holds the Facebook, friend, bottle-friend and blacklist groups, and
 * playmeteTree holds recent playmates and idle players. Data enters through public methods such as
 * AddFriend, AddChat, AddMail, UpdateFriend and DeleteFriend. These change the group nodes and set
 * dirty flags, and Update then rebuilds each tree at most once per frame. Update also sends all
 * queued role IDs as one online-state request, whose results feed the sort and row-render
 * callbacks. Awake must build the group nodes and pools before Start hands them to the trees.
 * Parsed chat markup is cached per ChatVO in a static dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using SDO;

/// <summary>
/// User actions go either to the FriendProxy that Awake attaches to this GameObject or to
/// ChatManager and FriendManager. Incoming friend, chat and mail data arrives through the public
/// methods of this class.
/// </summary>
public class NewFriendPanel : BaseDialogPanel, IFriendProxy
{
    /// <summary>
    /// Created in Awake, so it exists before Start binds the toolbar buttons to its methods. It
    /// also holds the selected and current chat friend that rendering and sending read.
    /// </summary>
    FriendProxy proxy;

    public ChatUIInput input;
    public UIRichTextAdvanced systemRichText;
    public UIRichTextAdvanced friendRichText;
    public SelectList mailList;
    public SelectList StaminaList;

    public UITree friendTree;
    public UITree playmeteTree;

    public UIScrollView FriendTabScrollView;

    public UIWrapContentEx StaminaStateList;

    /// <summary>
    /// Group header nodes. Each keeps its members in children, and sort orders the headers within a
    /// tree through FriendSortFun. The first four go to friendTree and the last two to
    /// playmeteTree.
    /// </summary>
    private TreeItemDate facebookTreeData;
    private TreeItemDate friendTreeData;
    private TreeItemDate bottleFriendTreeData;
    private TreeItemDate blankListTreeData;
    private TreeItemDate playmeteTreeData;
    private TreeItemDate freeTreeData;

    /// 对方好感度
    public UILabel IntimacyLabel;
    public UILabel FriendShipLabel;
    public UIToggleGroup tabToggleGroup;
    public Transform RoleInfoPos;

    public StackView MessageViewStackView;

    /// <summary>
    /// Set by AddFriend and UpdateFriends and cleared in Update, so many additions within one frame
    /// cause a single ReBuild per tree.
    /// </summary>
    bool friendTreeDataChanged = false;
    bool playmeteTreeDataChanged = false;

    /// <summary>
    /// Passed to ReBuild as its argument. Only UpdateFriends, which runs after an online-state
    /// reply, can set them to true; AddFriend only sets the changed flags.
    /// </summary>
    bool rebuildFriendTree = false;
    bool rebuildPlaymeteTree = false;

    int MaxLine = 20;

    private SelectList[] allSelectLists;

    /// <summary>
    /// Snapshot from ChatManager.GetAllSendStaminaRecords. Its length is the item count of
    /// StaminaStateList, and StaminaStateListRenderHandler indexes it by realIndex. Start fills it
    /// before the single-record overload of UpdateStaminaState can read its Length.
    /// </summary>
    private SendStaminaRecordVO[] allGiveStaminaRecords;

    private UIButton AllRebateBtn;
    private UIButton AllReceiveBtn;

    /// <summary>
    /// Header node type. The size, instance, recovery, render and sort callbacks tell headers from
    /// member rows by testing "is TreeItemDate".
    /// </summary>
    public class TreeItemDate : UITree.UITreeData
    {
        public int sort = 0;
        /// <summary>
        /// mSort sets the header order within its tree, and mExpand sets whether the group starts
        /// open.
        /// </summary>
        public TreeItemDate(string text, int mSort, bool mExpand)
        {
            sort = mSort;
            this.label = text;
            this.expand = mExpand;
        }
    }

    public UIWidget TreeItemRender;
    public UIWidget SubTreeItemRender;
    public UIWidget SubTreeFaceBookRender;
    /// <summary>
    /// One pool per row template. GetTreeItemInstance and RecoveryTreeInstacne pick the pool with
    /// the same three tests, so a row always goes back to the pool it came from.
    /// </summary>
    private GameObjectPool TreeItemPool = null;
    private GameObjectPool SubTreeFaceBookPool = null;
    private GameObjectPool SubTreeItemPool = null;

    /// <summary>
    /// showChats lists the chats shown in the chat area. AddChat inserts a chat older than
    /// showChats[0] at the front and appends every other chat. showTimeChats records each chat that
    /// got a time header, and its last entry decides whether the next chat needs a new one.
    /// </summary>
    List<ChatVO> showChats = new List<ChatVO>();
    List<ChatVO> showTimeChats = new List<ChatVO>();

    public UITexture m_BlankTexture;

    /// <summary>
    /// A role with no reply data stays OFFLINE, with lastOnLineTime 0 and distance float.MaxValue.
    /// GetRoleStateDesc reads float.MaxValue as an unknown location.
    /// </summary>
    class RoleState
    {
        public SDO.OnlineState state = SDO.OnlineState.OFFLINE;
        public int lastOnLineTime = 0;
        public float distance = float.MaxValue;
    }

    /// <summary>
    /// roleStatesDic is filled by GetRoleState. WillGetOnlineStateRoleIds queues role IDs until the
    /// next Update sends them in one batch and empties the queue.
    /// </summary>
    Dictionary<long, RoleState> roleStatesDic = new Dictionary<long, RoleState>();
    List<long> WillGetOnlineStateRoleIds = new List<long>();

    protected override void Awake()
    {
        base.Awake();

        // Added as a component, so the proxy lives and is destroyed with this panel's GameObject.
        proxy = gameObject.AddComponent<FriendProxy>();

        // Header text comes from the string table. FriendTreeClickHandler later finds the Facebook
        // header by comparing labels against the same "FaceBookFriend" item.
        facebookTreeData = new TreeItemDate(Singleton<StringTableReader>.instance.GetItem("FaceBookFriend"), 0, false);
        friendTreeData = new TreeItemDate(Singleton<StringTableReader>.instance.GetItem("MyFriend"), 1, true);
        bottleFriendTreeData = new TreeItemDate(Singleton<StringTableReader>.instance.GetItem("MyBottleFriend"), 2, false);
        blankListTreeData = new TreeItemDate(Singleton<StringTableReader>.instance.GetItem("Blacklist"), 3, false);

        playmeteTreeData = new TreeItemDate(Singleton<StringTableReader>.instance.GetItem("LastPlayMate"), 0, true);
        freeTreeData = new TreeItemDate(Singleton<StringTableReader>.instance.GetItem("FreePlayer"), 1, true);

        // Only mailList is in this array, so ClearAllSelectListSelected never clears StaminaList,
        // but it does clear mailList when StaminaList is passed.
        allSelectLists = new SelectList[] { mailList };

        TreeItemPool = new GameObjectPool(TreeItemRender.gameObject);
        TreeItemPool.storeType = GameObjectPool.StoreType.Enable;

        SubTreeItemPool = new GameObjectPool(SubTreeItemRender.gameObject);
        SubTreeItemPool.storeType = GameObjectPool.StoreType.Enable;

        SubTreeFaceBookPool = new GameObjectPool(SubTreeFaceBookRender.gameObject);
        SubTreeFaceBookPool.storeType = GameObjectPool.StoreType.Enable;

        // Each stamina record update from ChatManager goes to the single-record overload of
        // UpdateStaminaState.
        observer.Add<SendStaminaRecordVO>(ChatManager.instance.OnSendStaminaUpdateAciton, UpdateStaminaState);
        
        LocationManager.instance.starting = true;

        friendRichText.OnURLClickAction += ChatManager.RichTextClickHandler;
        systemRichText.OnURLClickAction += ChatManager.RichTextClickHandler;
        // Tab changes are handled by TabToggleGroupChangedHandler, which acts only on the stamina
        // tab.
        EventDelegate.Add(tabToggleGroup.OnToggleChange, TabToggleGroupChangedHandler);
    }

    /// <summary>
    /// Tab index 2 is the only case handled. It selects the single stamina entry and calls the
    /// select handler directly, so the message area switches to the stamina view without a click.
    /// </summary>
    private void TabToggleGroupChangedHandler()
    {        
        if (UIToggleGroup.current != null)
        {
            switch(UIToggleGroup.current.SelecedIndex)
            {
                case 2:
                    StaminaList.SelectedIndex = 0;
                    StaminaListSelectHandler();
                    break;
                default:
                    break;
            }
        }
    }


    private void InitData(UIData<long> data)
    {
        MessageViewStackView.SetIndex((int)MessagePanelViewIndex.focusWarp);
    }

    /// <summary>
    /// Queues every role already seen for a new state request, so online states are refreshed each
    /// time the panel is shown again.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        WillGetOnlineStateRoleIds.AddRange(roleStatesDic.Keys);
    }

    /// <summary>
    /// Rebuilds the bottle-friend group from MessengerBottleProxy. Clearing children first makes
    /// AddFriend's duplicate check compare only against entries added in this pass. Each entry that
    /// is added sets friendTreeDataChanged, and the next Update then rebuilds the tree.
    /// </summary>
    public void RefreshBottleInfo()
    {
        bottleFriendTreeData.children.Clear();
        List<TBBottleInfo> tbBottleInfos = MessengerBottleProxy.instance.tbBottleInfos;
        foreach (TBBottleInfo tbBottleInfo in tbBottleInfos)
        {
            BottleFriendVO bottleFriend = new BottleFriendVO()
            {
                HasRead = false,
                BottleId = tbBottleInfo.bottleID,
                RoleId = (long)tbBottleInfo.sourceRoleId,
                friendShip = new FriendInfo() { accountID = "<<<<<<<<", }
            };
            AddFriend(bottleFriend);
        }        
    }

    /// <summary>
    /// Fills attachment slots for the selected mail. A slot whose realIndex is past the mail's item
    /// count, or any slot when no mail or no items exist, is hidden. Each shown slot stores its
    /// item ID in UserData for later lookups.
    /// </summary>
    void itemRenderHandler(GameObject go, int realIndex, int rowIndex)
    {
        MailVO vo = mailList.SelectedData as MailVO;
        if (vo != null && vo.mailDetail != null && vo.mailDetail.arrItemBase != null)
        {
            if (vo.mailDetail.arrItemBase.Count > realIndex)
            {
                Utility.Show(go, true);
                UITexture icon = go.GetComponentInChildrenByName<UITexture>("Texture");
                SDO.ItemBase item = vo.mailDetail.arrItemBase[realIndex];
                ItemData itemData = ItemReader.instance.GetItem((uint)item.nItemID);
                NGUIUtil.SetUITexturePath(icon, StoreProxy.GetItemIconPath(itemData));

                UILabel label = go.GetComponentInChildrenByName<UILabel>("Label");
                label.text = ItemProxy.GetTimeDesc(item.nItemID, item.nQuantity);

                UILabel nameLabel = go.GetComponentInChildrenByName<UILabel>("ItemNameLabel");
                nameLabel.text = string.Empty;

                UserData.Get(go).obj = (uint)item.nItemID;
            }
            else 
            {
                Utility.Hide(go);
            }
        }
        else 
        {
            Utility.Hide(go);
        }
    }

    /// <summary>
    /// Wires input, list, button and tree callbacks. It runs after Awake, so the pools and header
    /// nodes already exist.
    /// </summary>
    void Start()
    {
        input.onMessage += OnMessageHandler;
        input.onRecord += OnRecordHandner;
        input.textInput.onValidate += InputValidate;

        // The rich text's parent holds the scroll control. Dragging to its top asks the proxy for
        // older private chat.
        UIScrollViewControl chatScrollView = friendRichText.transform.parent.GetComponent<UIScrollViewControl>();
        EventDelegate.Add(chatScrollView.OnDragTop, onChatDragTop);

        EventDelegate.Add(mailList.OnItemClick, mailListSelectHandler);
        EventDelegate.Add(StaminaList.OnItemClick, StaminaListSelectHandler);
        mailList.OnItemRender += MailItemRenderHandler;
        StaminaStateList.onInitializeItem += StaminaStateListRenderHandler;
        StaminaList.OnItemRender += StaminaListRenderHandler;

        UIButton addFriendBtn = gameObject.GetComponentInChildrenByName<UIButton>("AddFriend");
        EventDelegate.Set(addFriendBtn.onClick, proxy.OpenAddFriend);

        UIButton ownSpaceBtn = gameObject.GetComponentInChildrenByName<UIButton>("PersonalSpace");
        EventDelegate.Set(ownSpaceBtn.onClick, proxy.OpenPersonalSpace);

        UIButton addIntimacyBtn = gameObject.GetComponentInChildrenByName<UIButton>("AddIntimacy");
        EventDelegate.Set(addIntimacyBtn.onClick, proxy.AddIntimacy);

        AllRebateBtn = gameObject.GetComponentInChildrenByName<UIButton>("AllRebateBtn");
        EventDelegate.Add(AllRebateBtn.onClick, RebateAllBtnClickHandler);
        AllReceiveBtn = gameObject.GetComponentInChildrenByName<UIButton>("AllReceiveBtn");
        EventDelegate.Add(AllReceiveBtn.onClick, ReceiveAllBtnClickHandler);

        UIButton vicinageBtn = gameObject.GetComponentInChildrenByName<UIButton>("AroundFriend");
        EventDelegate.Set(vicinageBtn.onClick, proxy.OpenNeighbours);

        // Both trees share the same callbacks, so every sort and render rule below applies to
        // friendTree and playmeteTree alike.
        friendTree.onItemClick += FriendTreeClickHandler;
        friendTree.onItemSort = FriendSortFun;
        friendTree.onInitializeItem = FriendItemRenderHandler;
        friendTree.onGetItemSize = GetTreeItemSize;
        friendTree.onGetItemInstance = GetTreeItemInstance;
        friendTree.onRecoveryInstacne = RecoveryTreeInstacne;

        playmeteTree.onItemClick += FriendTreeClickHandler;
        playmeteTree.onItemSort = FriendSortFun;
        playmeteTree.onInitializeItem = FriendItemRenderHandler;
        playmeteTree.onGetItemSize = GetTreeItemSize;
        playmeteTree.onGetItemInstance = GetTreeItemInstance;
        playmeteTree.onRecoveryInstacne = RecoveryTreeInstacne;

        // The stamina list has one entry whose data is 1. UpdateStaminaState refers to that entry
        // through UpdateItem(1).
        StaminaList.AddItem(1);
        // Takes the first stamina snapshot and resets the scroll position. It skips the tree
        // refresh because the trees have no data yet.
        UpdateStaminaState(false, true);

        List<UITree.UITreeData> fdatas = new List<UITree.UITreeData>();
        // The Facebook group is added only when the SDK supports Facebook. Header order still
        // follows each node's sort value.
        if (SDKManager.IsSupportFacebook())
        {
            fdatas.Add(facebookTreeData);
        }
        fdatas.Add(friendTreeData);
        fdatas.Add(bottleFriendTreeData);
        fdatas.Add(blankListTreeData);
        friendTree.datas = fdatas.ToArray();

        List<UITree.UITreeData> pdatas = new List<UITree.UITreeData>();
        pdatas.Add(playmeteTreeData);
        pdatas.Add(freeTreeData);
        playmeteTree.datas = pdatas.ToArray();

        NGUIUtil.SetUITexturePath(m_BlankTexture, "Icon/tex/blank").IsTemp = true;
        m_BlankTexture.MakePixelPerfect();
    }

    char InputValidate(string text, int charIndex, char addedChar)
    {
        return ChatManager.ChatInputValidate(text, charIndex, addedChar);
    }

    /// <summary>
    /// The header test runs first. Member rows then split into Facebook rows and all other
    /// relations, and that split must match GetTreeItemInstance and RecoveryTreeInstacne.
    /// </summary>
    Vector2 GetTreeItemSize(UITree.UITreeData data)
    {
        if (data is TreeItemDate)
        {
            return new Vector2(TreeItemRender.width, TreeItemRender.height);
        }
        else if(data.data is FaceBookFriendVO)
        {
            return new Vector2(SubTreeFaceBookRender.width, SubTreeFaceBookRender.height);
        }
        else
        {
            return new Vector2(SubTreeItemRender.width, SubTreeItemRender.height);
        }
    }

    /// <summary>
    /// Takes a row of the matching template from its pool. The tree returns the row through
    /// RecoveryTreeInstacne.
    /// </summary>
    GameObject GetTreeItemInstance(UITree.UITreeData data)
    {
        GameObject go = null;
        if (data is TreeItemDate)
        {
            go = TreeItemPool.New();
        }
        else if (data.data is FaceBookFriendVO)
        {
            go = SubTreeFaceBookPool.New();
        }
        else
        {
            go = SubTreeItemPool.New();
        }
        return go;
    }

    /// <summary>
    /// Returns a row to its pool using the same tests as GetTreeItemInstance.
    /// </summary>
    void RecoveryTreeInstacne(UITree.UITreeData data, GameObject go)
    {
        if (data is TreeItemDate)
        {
            TreeItemPool.Store(go);
        }
        else if (data.data is FaceBookFriendVO)
        {
            SubTreeFaceBookPool.Store(go);
        }
        else
        {
            SubTreeItemPool.Store(go);
        }
    }

    /// <summary>
    /// When a record has just been received, the row count is unchanged, so the existing snapshot
    /// is redrawn without fetching again. For example, with 5 records it calls ResetContent(5,
    /// false, false) and keeps the scroll position. Any other change, or a null record, triggers a
    /// full refresh that also repaints the tree rows.
    /// </summary>
    void UpdateStaminaState(SendStaminaRecordVO vo)
    {
        if (vo != null && vo.got == true)
        {
            StaminaStateList.ResetContent(allGiveStaminaRecords.Length, false, false);
            CheckAllStaminaBtnState();
            StaminaList.UpdateItem(1);
        }
        else
        {
            UpdateStaminaState(true, false);
        }
    }

    /// <summary>
    /// Grays the bulk rebate and receive buttons when ChatManager reports nothing to rebate or
    /// nothing to receive.
    /// </summary>
    void CheckAllStaminaBtnState()
    {
        if (ChatManager.instance.HasRebateStamina())
        {
            UIGrayWidget.Get(AllRebateBtn.gameObject).Gray = false;
        }
        else
        {
            UIGrayWidget.Get(AllRebateBtn.gameObject).Gray = true;
        }

        if (ChatManager.instance.HasReceiveStamina())
        {
            UIGrayWidget.Get(AllReceiveBtn.gameObject).Gray = false;
        }
        else
        {
            UIGrayWidget.Get(AllReceiveBtn.gameObject).Gray = true;
        }
    }

    /// <summary>
    /// Fetches a new record snapshot and resizes the list, then refreshes the count entry and the
    /// bulk buttons. updateFriend also repaints both trees, because the visibility of each row's
    /// stamina and gift buttons depends on CanSendStamina.
    /// </summary>
    void UpdateStaminaState(bool updateFriend, bool resetPos = false)
    {
        allGiveStaminaRecords = ChatManager.instance.GetAllSendStaminaRecords();
        StaminaStateList.ResetContent(allGiveStaminaRecords.Length, resetPos, false);
        StaminaList.UpdateItem(1);
        CheckAllStaminaBtnState();
        if (updateFriend)
        {
            friendTree.UpdateAll(false);
            playmeteTree.UpdateAll(false);
        }
    }

    /// <summary>
    /// Rows outside 0 to Length-1 are hidden, since the wrap list can ask for indexes past the
    /// snapshot.
    /// </summary>
    void StaminaStateListRenderHandler(GameObject go, int realIndex, int rowIndex)
    {
        if (realIndex < 0)
        {
            Utility.Hide(go);
            return;
        }

        if (realIndex >= allGiveStaminaRecords.Length)
        {
            Utility.Hide(go);
            return;
        }

        Utility.Show(go);

        SendStaminaRecordVO vo = allGiveStaminaRecords[realIndex];

        GameObject roleInfo = go.FindGameObjectInChildrenByName("roleInfo");

        UITexture RolePhoto = go.GetComponentInChildrenByName<UITexture>("RolePhoto");
        NGUIUtil.SetRolePhotoIcon(RolePhoto, vo.roleId);

        UILabel RoleNameLabel = go.GetComponentInChildrenByName<UILabel>("RoleNameLabel");
        NGUIUtil.SetRoleName(RoleNameLabel, vo.roleId, string.Empty);

        UIButton rebateBtn = go.GetComponentInChildrenByName<UIButton>("RebateBtn");
        UIButton receiveBtn = go.GetComponentInChildrenByName<UIButton>("ReceiveBtn");

        // Rows are reused, so the click listeners are replaced rather than added. The record
        // stored in UserData is how the click handlers know which role a button belongs to.
        UIEventListener.Get(rebateBtn.gameObject).onClick = RebateBtnClickHandler;
        UserData.Get(rebateBtn.gameObject).obj = vo;
        UIEventListener.Get(receiveBtn.gameObject).onClick = ReceiveBtnClickHandler;
        UserData.Get(receiveBtn.gameObject).obj = vo;

        // Each button is grayed on its own, according to whether ChatManager allows sending to or
        // receiving from this role.
        if (ChatManager.instance.CanSendStamina(vo.roleId))
        {
            UIGrayWidget.Get(rebateBtn.gameObject).Gray = false;
        }
        else
        {
            UIGrayWidget.Get(rebateBtn.gameObject).Gray = true;
        }

        if (ChatManager.instance.CanReceiveStamina(vo.roleId))
        {
            UIGrayWidget.Get(receiveBtn.gameObject).Gray = false;
        }
        else
        {
            UIGrayWidget.Get(receiveBtn.gameObject).Gray = true;
        }

        UILabel StaminaLabel = go.GetComponentInChildrenByName<UILabel>("StaminaLabel");
        StaminaLabel.text = Singleton<StringTableReader>.instance.GetItem("GiveYouStamina", vo.Stamina);
    }

    /// <summary>
    /// Reads the record that StaminaStateListRenderHandler attached to this button.
    /// </summary>
    void RebateBtnClickHandler(GameObject go)
    {
        SendStaminaRecordVO vo = (SendStaminaRecordVO)UserData.Get(go).obj;
        ChatManager.instance.SendStamina(vo.roleId);
    }

    void ReceiveBtnClickHandler(GameObject go)
    {
        SendStaminaRecordVO vo = (SendStaminaRecordVO)UserData.Get(go).obj;
        ChatManager.instance.ReceiveStamina(vo.roleId);
    }

    void RebateAllBtnClickHandler()
    {
        ChatManager.instance.RebateAllStamina();
    }

    void ReceiveAllBtnClickHandler()
    {
        ChatManager.instance.ReceiveAllStamina();
    }

    /// <summary>
    /// The icon is picked in priority order: read, then player box, then system box, then unread. A
    /// read player-box mail therefore shows "ReadedMail". The title is a string-table key, and the
    /// ticker counts down to the mail's delete time.
    /// </summary>
    void MailItemRenderHandler(GameObject go, object data)
    {
        MailVO vo = (MailVO)data;
        UILabel TitleLabel = go.GetComponentInChildrenByName<UILabel>("TitleLabel");
        TitleLabel.text = Singleton<StringTableReader>.instance.GetItem(vo.title);
        UILabel TimeLabel = go.GetComponentInChildrenByName<UILabel>("TimeLabel");
        TimeLabel.text = vo.sendTime;
        UISprite MailIcon = go.GetComponentInChildrenByName<UISprite>("MailIcon");
        UILabelTicker DeleteTime = go.GetComponentInChildrenByName<UILabelTicker>("DeleteTime");
        DeleteTime.EndTime = vo.mailDetail.nDeleteTime;
        if (vo.readed)
        {
            MailIcon.spriteName = "ReadedMail";
        }
        else if (vo.IsPlayerBox)
        {
            MailIcon.spriteName = "PlayerBox";
        }
        else if (vo.IsSystemBox)
        {
            MailIcon.spriteName = "SystemBox";
        }
        else
        {
            MailIcon.spriteName = "UnReadedMail";
        }
        MailIcon.MakePixelPerfect();
    }

    /// <summary>
    /// Renders the single stamina entry with ChatManager's current receive count.
    /// </summary>
    void StaminaListRenderHandler(GameObject go, object data)
    {
        UILabel ReceiveStaminaCountLabel = go.GetComponentInChildrenByName<UILabel>("ReceiveStaminaCountLabel");
        ReceiveStaminaCountLabel.text = ChatManager.instance.ReceiveStaminaCount.ToString();
    }

    /// <summary>
    /// Older private chat loaded here comes back through AddChat. Because its timestamps are
    /// earlier, it is inserted at the top.
    /// </summary>
    void onChatDragTop()
    {
        proxy.LoadHistroyPrivateChat();
    }

    public void ShowRoleInfo()
    {
        Singleton<EventManager>.instance.showRoleInfoPanel(1L);
    }

    /// <summary>
    /// Headers show only their label. Member rows go to the Facebook renderer or to the general
    /// relation renderer based on the type of data.data.
    /// </summary>
    void FriendItemRenderHandler(GameObject go, UITree.UITreeData data)
    {
        if (data is TreeItemDate)
        {
            UILabel Label = go.GetComponentInChildrenByName<UILabel>("Label");
            Label.text = data.label;
        }
        else if (data.data is FaceBookFriendVO)
        {
            FacebookFriendItemRenderHandler(go, data.data);
        }
        else
        {
            FriendItemRenderHandler(go, data.data);
        }
    }

    /// <summary>
    /// Hides the gender icon unless the gender is FEMALE or MALE. It stores the VO as the invite
    /// button's parameter for FaceBookInvBtnHandler.
    /// </summary>
    void FacebookFriendItemRenderHandler(GameObject go, object obj)
    {
        FaceBookFriendVO friendvo = (FaceBookFriendVO)obj;

        GameObject InvBtnGo = go.FindGameObjectInChildrenByName("InvBtn");
        UIEventListener.Get(InvBtnGo).onClick = FaceBookInvBtnHandler;
        UIEventListener.Get(InvBtnGo).parameter = friendvo;

        UILabel RoleName = go.GetComponentInChildrenByName<UILabel>("RoleName");
        RoleName.text = friendvo.NickName;

        UISprite Gender = go.GetComponentInChildrenByName<UISprite>("Gender");
        Utility.Hide(Gender.gameObject);
        if (friendvo.gender == GenderPolicy.FEMALE)
        {
            Utility.Show(Gender.gameObject);
            Gender.spriteName = "girl";
        }
        else if (friendvo.gender == GenderPolicy.MALE)
        {
            Utility.Show(Gender.gameObject);
            Gender.spriteName = "boy";
        }

        UITexture Photo = go.GetComponentInChildrenByName<UITexture>("Photo");
        UISetUITexturePath setUITex = UISetUITexturePath.Get(Photo.gameObject);
        setUITex.SetAbsolutePath(friendvo.picture);
    }

    void FaceBookInvBtnHandler(GameObject go)
    {
        // A missing parameter ends the handler without sending an invite.
        FaceBookFriendVO vo = (FaceBookFriendVO)UIEventListener.Get(go).parameter;
        if(vo == null)
        {
            return;
        }
        StartCoroutine(InviteFacebookFriendNet(vo.id));
    }

    /// <summary>
    /// On ErrorCode 0 it shows the success message and builds a refresh request that carries the
    /// invited friend count. Any other code shows the failure message.
    /// </summary>
    IEnumerator InviteFacebookFriendNet(string roleId)
    {
        WaitForInviteFaceBookFriendMessage net = new WaitForInviteFaceBookFriendMessage(roleId);
        yield return StartCoroutine(net);

        if (net.ErrorCode == 0)
        {
            MessageBoxManager.instance.ShowStringTableMessage("invite_success");
            new WaitForResp<ACSFackbookInviteFriendReq, ACSFackbookInviteFriendResp>(
                new ACSFackbookInviteFriendReq()
                {
                    opt = FacebookInviteFriendActOpt.OPT_REFRESH,
                    friendCount = net.InviteFriendCount
                });
        }
        else
        {
            MessageBoxManager.instance.ShowStringTableMessage("invite_fail");
        }
    }

    /// <summary>
    /// Renders a relation row. A SystemNPC uses its own name, photo and description with no control
    /// button, while players get their role name, photo and gender.
    /// </summary>
    void FriendItemRenderHandler(GameObject go, object obj)
    {
        RelationVO friendvo = (RelationVO)obj;

        UILabel RoleName = go.GetComponentInChildrenByName<UILabel>("RoleName");
        UISprite Gender = go.GetComponentInChildrenByName<UISprite>("Gender");

        if (friendvo is SystemNPC)
        {
            NGUIUtil.CancleLoading(RoleName.gameObject);
            RoleName.text = friendvo.NickName;
            UILabelColor.Get(RoleName.gameObject).SetDefault();
        }
        else
        {
            NGUIUtil.SetRoleName(RoleName, friendvo.RoleId, string.Empty, true);
        }

        RoleName.gameObject.SetActive(true);
        Gender.gameObject.SetActive(false);

        GameObject selected = go.FindGameObjectInChildrenByName("selected");

        // Compared by reference with the proxy's selection. FriendTreeClickHandler repaints the
        // tree after each selection so the highlight moves.
        if (proxy.currentSelectFriend == friendvo)
        {
            Utility.Show(selected);
        }
        else
        {
            Utility.Hide(selected);
        }

        UIButton ControlBtn = go.GetComponentInChildrenByName<UIButton>("ControlBtn");
        UITexture Photo = go.GetComponentInChildrenByName<UITexture>("Photo");
        UIButton StaminaBtn = go.GetComponentInChildrenByName<UIButton>("StaminaBtn");
        UIButton SendGiftBtn = go.GetComponentInChildrenByName<UIButton>("SendGiftBtn");
        // Both buttons start hidden. A confirmed friend then shows exactly one: the stamina button
        // when CanSendStamina is true, otherwise the gift button. Non-friends show neither.
        Utility.Hide(StaminaBtn.gameObject);
        Utility.Hide(SendGiftBtn.gameObject);

        UILabel Desc = go.GetComponentInChildrenByName<UILabel>("Desc");
        Desc.text = string.Empty;

        if (friendvo is SystemNPC)
        {
            NGUIUtil.SetUITexturePath(Photo, ((SystemNPC)friendvo).PhotoIcon);
            VipPhotoBridge.Get(Photo.gameObject).VipLevel = 0;
            Utility.Hide(ControlBtn.gameObject);
        }
        else
        {
            NGUIUtil.SetRolePhotoIcon(Photo, friendvo.RoleId);
            Utility.Show(ControlBtn.gameObject);
            Utility.Show(Gender.gameObject);

            if (friendvo.gender == GenderPolicy.FEMALE)
            {
                Gender.spriteName = "girl";
            }
            else if (friendvo.gender == GenderPolicy.MALE)
            {
                Gender.spriteName = "boy";
            }
        }

        if (FriendManager.instance.isFriend(friendvo.RoleId))
        {
            // EventDelegate.Set replaces earlier handlers, so a reused row never stacks lambdas
            // that capture an older friendvo.
            EventDelegate.Set(StaminaBtn.onClick, () => { ChatManager.instance.SendStamina(friendvo.RoleId); });
            EventDelegate.Set(SendGiftBtn.onClick, () => { FriendManager.instance.GiveGiftToFriend(friendvo.RoleId); });

            if (ChatManager.instance.CanSendStamina(friendvo.RoleId))
            {
                Utility.Show(StaminaBtn.gameObject);
            }
            else
            {
                Utility.Show(SendGiftBtn.gameObject);
            }
        }

        UserData.Get(go).obj = friendvo;
        EventDelegate.Set(ControlBtn.onClick, () => { proxy.ShowRoleInfo(friendvo.RoleId); SingletonBehaviour<UIManager>.instance.SetPanelPosition(UIPath.SimpleRoleInfoPanel, RoleInfoPos, false); });

        // Online means a known state other than OFFLINE. A role not yet in roleStatesDic keeps an
        // empty description and is grayed. SystemNPC rows always count as online and show their
        // own Desc.
        bool IsOnline = false;
        if (roleStatesDic.ContainsKey(friendvo.RoleId))
        {
            RoleState state = roleStatesDic[friendvo.RoleId];
            if (roleStatesDic[friendvo.RoleId].state != OnlineState.OFFLINE)
                IsOnline = true;
            Desc.text = GetRoleStateDesc(state);    
        }
        if (friendvo is SystemNPC)
        {
            IsOnline = true;
            Desc.text = friendvo.Desc;
        }

        if (IsOnline)
        {
            UIGrayWidget.Get(RoleName.gameObject).Gray = false;
            UIGrayWidget.Get(Gender.gameObject).Gray = false;
            UIGrayWidget.Get(Photo.gameObject).Gray = false;
        }
        else
        {
            UIGrayWidget.Get(RoleName.gameObject).Gray = true;
            UIGrayWidget.Get(Gender.gameObject).Gray = false;
            UIGrayWidget.Get(Photo.gameObject).Gray = true;
        }
    }

    /// <summary>
    /// Builds "location-status". The location part is a distance string when one is known, or the
    /// unknown-location text. The status part is the online text when the role is not OFFLINE or
    /// has no offline time (0 or less); otherwise it is the formatted last-online time. For
    /// example, an OFFLINE role with lastOnLineTime 0 still gets the online text.
    /// </summary>
    static string GetRoleStateDesc(RoleState state)
    {
        string desc = string.Empty;

        if (state.distance != float.MaxValue)
        {
            desc += GameUtils.GetDistanceStr((ulong)state.distance);
        }
        else
        {
            desc += Singleton<StringTableReader>.instance.GetItem("UnknownLocation");
        }

        int lastOnLineTime = state.lastOnLineTime;

        if (lastOnLineTime <= 0 || state.state != SDO.OnlineState.OFFLINE)
        {
            desc += string.Format("-{0}", Singleton<StringTableReader>.instance.GetItem("online"));
        }
        else
        {
            desc += string.Format("-{0}", DateTimeUtils.TimeFormat7(lastOnLineTime));
        }
        return desc;
    }

    public RelationVO CurrentChatFriendVO
    {
        get { return proxy.currentChatFriend; }
    }

    /// <summary>
    /// Opens the bottle friend's info through the proxy, then moves the role-info panel to
    /// RoleInfoPos.
    /// </summary>
    public void ShowBottleFriendInfo(BottleFriendVO friend)
    {
        proxy.ShowBottleFriendInfo(friend);
        SingletonBehaviour<UIManager>.instance.SetPanelPosition(UIPath.SimpleRoleInfoPanel, RoleInfoPos, false);
    }

    /// <summary>
    /// Renders a bottle-friend row. The name label is hidden and a fixed bottle description is
    /// shown instead. Name, gender and photo are all grayed while the role is not known to be
    /// online.
    /// </summary>
    void BottleFriendItemRenderHandler(GameObject go, object obj)
    {
        BottleFriendVO friendvo = (BottleFriendVO)obj;
        if (friendvo == null)
        {
            return;
        }

        UILabel RoleName = go.GetComponentInChildrenByName<UILabel>("RoleName");
        RoleName.gameObject.SetActive(false);
        UISprite Gender = go.GetComponentInChildrenByName<UISprite>("Gender");
        Gender.gameObject.SetActive(true);

        UIButton ControlBtn = go.GetComponentInChildrenByName<UIButton>("ControlBtn");
        UITexture Photo = go.GetComponentInChildrenByName<UITexture>("Photo");
        NGUIUtil.SetRolePhotoIcon(Photo, friendvo.RoleId);

        UIButton StaminaBtn = go.GetComponentInChildrenByName<UIButton>("StaminaBtn");
        Utility.Hide(StaminaBtn.gameObject);

        UILabel Desc = go.GetComponentInChildrenByName<UILabel>("Desc");
        Desc.text = Singleton<StringTableReader>.instance.GetItem("bottle_type");

        bool IsOnline = false;
        if (roleStatesDic.ContainsKey(friendvo.RoleId))
        {
            RoleState state = roleStatesDic[friendvo.RoleId];
            if (roleStatesDic[friendvo.RoleId].state != OnlineState.OFFLINE)
                IsOnline = true;
        }

        if (IsOnline)
        {
            UIGrayWidget.Get(RoleName.gameObject).Gray = false;
            UIGrayWidget.Get(Gender.gameObject).Gray = false;
            UIGrayWidget.Get(Photo.gameObject).Gray = false;
        }
        else
        {
            UIGrayWidget.Get(RoleName.gameObject).Gray = true;
            UIGrayWidget.Get(Gender.gameObject).Gray = true;
            UIGrayWidget.Get(Photo.gameObject).Gray = true;
        }

        if (friendvo.gender == GenderPolicy.FEMALE)
        {
            Gender.spriteName = "girl";
        }
        else if (friendvo.gender == GenderPolicy.MALE)
        {
            Gender.spriteName = "boy";
        }

        UserData.Get(go).obj = friendvo;
        // The lambda captures this row's VO and replaces any earlier handler on the reused button.
        EventDelegate.Set(ControlBtn.onClick, () => { ShowBottleFriendInfo(friendvo); });
    }

    public void MailToggleSelected()
    {
    }

    /// <summary>
    /// Runs only for a real selection (index 0 or above). It loads the mail, shows the mail view
    /// and clears selection in the other lists.
    /// </summary>
    void mailListSelectHandler()
    {
        if (mailList.SelectedIndex >= 0)
        {
            proxy.LoadMail(mailList.SelectedData as MailVO);
            MessageViewStackView.SetIndex((int)MessagePanelViewIndex.mailWarp);
            ClearAllSelectListSelected(mailList);
        }
    }

    /// <summary>
    /// Member rows select their relation, except Facebook friends, which are reached through their
    /// own invite button. Headers are matched by localized label text, and the Facebook friend list
    /// opens only when the SDK supports Facebook but not its friend list.
    /// </summary>
    void FriendTreeClickHandler(UITree.UITreeData data)
    {
        if (data.data is RelationVO)
        {
            if (data.data is FaceBookFriendVO)
            {
                return;
            }
            SetCurrentFriend((RelationVO)(data.data));
            if (UITree.current != null)
            {
                UITree.current.UpdateAll(false);
            }
        }
        else if(data.label == Singleton<StringTableReader>.instance.GetItem("FaceBookFriend"))
        {
            if (SDKManager.IsSupportFacebook() && !SDKManager.IsSupportFacebookFriendList())
            {
                StartCoroutine(OpenFaceBookFriendList());
            }
        }
    }

    IEnumerator OpenFaceBookFriendList()
    {
        WaitForOpenFaceBookFriendMessage net = new WaitForOpenFaceBookFriendMessage();
        yield return StartCoroutine(net);
        if (net.ErrorCode == 0)
        {
        }
    }

    /// <summary>
    /// Sets SelectedIndex to -1 on every list in allSelectLists except expectList.
    /// </summary>
    void ClearAllSelectListSelected(SelectList expectList)
    {
        foreach (SelectList list in allSelectLists)
        {
            if (list != expectList)
            {
                list.SelectedIndex = -1;
            }
        }
    }

    /// <summary>
    /// An NPC selects the system-info view and anyone else selects the chat view. The proxy must be
    /// updated before UpdateCurrentFriendIntimacy, which reads proxy.currentChatFriend.
    /// </summary>
    void SetCurrentFriend(RelationVO relationVO)
    {
        if (relationVO is SystemNPC)
        {
            MessageViewStackView.SetIndex((int)MessagePanelViewIndex.sysInfo);
        }
        else
        {
            MessageViewStackView.SetIndex((int)MessagePanelViewIndex.focusWarp);
        }

        proxy.SetCurrentFriend(relationVO);

        UpdateCurrentFriendIntimacy();
    }

    /// <summary>
    /// With no chat friend, both labels keep their previous text.
    /// </summary>
    void UpdateCurrentFriendIntimacy()
    {
        if (proxy.currentChatFriend != null)
        {
            IntimacyLabel.text = proxy.currentChatFriend.Intimacy.ToString();
            FriendShipLabel.text = proxy.currentChatFriend.FriendShipString;
        }
    }

    void blankListListSelectHandler()
    {
    }

    /// <summary>
    /// Reacts only when an entry is selected, then shows the stamina view.
    /// </summary>
    void StaminaListSelectHandler()
    {
        if (StaminaList.SelectedIndex != -1)
        {
            ClearAllSelectListSelected(StaminaList);
            MessageViewStackView.SetIndex((int)MessagePanelViewIndex.StaminaWarp);
        }
    }

    /// <summary>
    /// Orders chat boxes newest first by comparing b2's time with b1's.
    /// </summary>
    int onCustomSort(Transform g1, Transform g2)
    {
        ChatBox b1 = g1.GetComponent<ChatBox>();
        ChatBox b2 = g2.GetComponent<ChatBox>();
        return b2.chat.time.CompareTo(b1.chat.time);
    }

    /// <summary>
    /// Empty input is dropped, and text is sent to the current chat friend's role.
    /// </summary>
    void OnMessageHandler(string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            return;
        }
        ChatManager.instance.SendChatMessageToServer(message, proxy.currentChatFriend.RoleId);
    }

    /// <summary>
    /// With the "GVoice" module on, finishing a recording ends the voice session for the current
    /// friend. Otherwise the raw audio bytes and their length are sent as a chat message.
    /// </summary>
    void OnRecordHandner(byte[] data, int time)
    {
        if (Singleton<ModuleToggleReader>.instance.GetItem("GVoice"))
        {
            GVoiceManager.instance.StopRecord(ChatType.PRIVATE_CHAT, proxy.currentChatFriend.RoleId);
        }
        else
        {
            ChatManager.instance.SendChatMessageToServer(data, time, proxy.currentChatFriend.RoleId);
        }
    }

    /// <summary>
    /// The batched state request is sent first. Each tree is rebuilt at most once per frame, and
    /// its flags are cleared right after.
    /// </summary>
    void Update()
    {
        GetAllRoleStates();

        if (friendTreeDataChanged)
        {
            friendTree.ReBuild(rebuildFriendTree);
            friendTreeDataChanged = false;
            rebuildFriendTree = false;
        }
        if (playmeteTreeDataChanged)
        {
            playmeteTree.ReBuild(rebuildPlaymeteTree);
            rebuildPlaymeteTree = false;
            playmeteTreeDataChanged = false;
        }
    }

    /// <summary>
    /// Copies the queue to an array before clearing it, so the coroutine keeps its own list while
    /// new IDs can be queued again.
    /// </summary>
    void GetAllRoleStates()
    {
        if (WillGetOnlineStateRoleIds.Count > 0)
        {
            StartCoroutine(GetRoleState(WillGetOnlineStateRoleIds.ToArray()));
            WillGetOnlineStateRoleIds.Clear();
        }
    }

    /// <summary>
    /// The reply arrays are parallel by index, and each optional array is read only if it is long
    /// enough. For example, with arrRoleID [5, 0, 7] and two arrState entries, role 5 gets
    /// arrState[0], index 1 is skipped because its ID is 0, and role 7 stays OFFLINE. On success
    /// every row is re-sorted and rebuilt so the new states show. A failed request changes nothing.
    /// </summary>
    IEnumerator GetRoleState(long[] roleIds)
    {
        SDO.COSGetRoleStateReq req = new SDO.COSGetRoleStateReq();

        req.arrRoleID.AddRange(roleIds);

        WaitForResp<SDO.COSGetRoleStateReq, SDO.COSGetRoleStateResp> net = new WaitForResp<SDO.COSGetRoleStateReq, SDO.COSGetRoleStateResp>(req);
        yield return StartCoroutine(net);

        if (net.error == null)
        {
            for (int i = 0; i < net.resp.arrRoleID.Count; ++i)
            {
                if (net.resp.arrRoleID[i] > 0)
                {
                    long roleId = net.resp.arrRoleID[i];
                    RoleState state = new RoleState();
                    if (net.resp.arrState.Count > i)
                    {
                        state.state = net.resp.arrState[i];
                    }

                    if (net.resp.arrLongitude.Count > i && net.resp.arrLatitude.Count > i)
                    {
                        state.distance = LocationManager.instance.GetDistance(net.resp.arrLatitude[i], net.resp.arrLongitude[i]);
                    }

                    if (net.resp.arrOfflineTime.Count > i)
                    {
                        state.lastOnLineTime = net.resp.arrOfflineTime[i];
                    }

                    roleStatesDic.TryAddValue(roleId, state);
                }
            }
            UpdateFriends(true);
        }
    }

    #region HistoryMessageCache
    /// <summary>
    /// Static, so it is shared by all panel instances and survives ClearChats. A chat shown again
    /// reuses its parsed content instead of being formatted and parsed a second time.
    /// </summary>
    static Dictionary<ChatVO, RichTextFormat.TextContentInfo> chatMessageCache = new Dictionary<ChatVO, RichTextFormat.TextContentInfo>();
    #endregion

    /// <summary>
    /// Placeholders: {0} chat ID, {1} bubble background, {2} message markup, {3} role link as
    /// "type*roleId".
    /// </summary>
    static readonly string NormalChatStyle = "[p][ex=ChatPhoto*{0},size:75,url:{3}][/ex][c=valign:bottom][p=bg:{1},valign:bottom,padding:20*5,margin:-3*10]{2}[/p][/c][/p]";
    /// <summary>
    /// Placeholders: {0} chat ID, {1} bubble width, {2} record link, {3} unread red-dot markup, {4}
    /// message text, {5} role link, {6} duration label.
    /// </summary>
    static readonly string RecordChatStyle = "[p][ex=ChatPhoto*{0},size:75,url:{5}][/ex][c=valign:bottom][p=bg:record_bg,valign:bottom,padding:20*5,margin:-3*10,size:{1}*40,url:{2}][img=record_icon][/img][t=color:B27F6A]{6}[/t][/p][c=margin:5*1]{3}[p][t=color:B27F6A]{4}[/t][/p][/c][/c][/p]";

    /// <summary>
    /// A voice chat gets a fixed bubble width of 100 and a red dot until it is read. A recordTime
    /// of 12 is shown as "12'". A text chat uses question markup for question chats, or colored
    /// text with the own or the other party's bubble background.
    /// </summary>
    public string GetChatMessage(ChatVO chat)
    {
        if (chat is RecordChatVO)
        {
            RecordChatVO recordChat = (RecordChatVO)chat;
            float recordLength = 100f;
            return string.Format(RecordChatStyle, chat.ChatId, recordLength, (int)TextUrl.UrlType.Record + "*" + recordChat.ChatId, recordChat.readed ? string.Empty : "[p][img=redPoint][/img][/p]"
                , recordChat.message, (int)TextUrl.UrlType.Role + "*" + chat.RoleId, recordChat.recordTime.ToString() + "\'");
        }
        else
        {
            string style = "normal_bg";
            string chatMessage = string.Empty;
            if (chat is QuestionChatVO)
            {
                chatMessage = QuestionRichTextSymbolData.GetChatCode((QuestionChatVO)chat);
            }
            else if (chat.isSelf)
            {
                style = "self_chat_bg";
                chatMessage = string.Format("[t=color:{0}]{1}[/t]", "6F6E6A", chat.message);
            }
            else
            {
                chatMessage = string.Format("[t=color:{0}]{1}[/t]", "78612F", chat.message);
            }

            return string.Format(NormalChatStyle, chat.ChatId, style, chatMessage, (int)TextUrl.UrlType.Role + "*" + chat.RoleId);
        }
    }

    /// <summary>
    /// Compares calendar dates in server time. A chat from today shows only HH:mm:ss, and one from
    /// an earlier day also shows year, month and day.
    /// </summary>
    string GetChatTimeCode(ChatVO chat)
    {
        DateTime serverTime = Singleton<TimeManager>.instance.GetServerTime();
        DateTime chatTime = chat.time;

        if (serverTime.Year == chatTime.Year && serverTime.Month == chatTime.Month && serverTime.Day == chatTime.Day)
        {
            return string.Format("[p=halign:{0},size:{1}*{2}][t=fsize:{3},color:{4}]{5}[/t][/p]", "center", 1, 0, 20, "B27F6A", chat.time.ToString("HH:mm:ss"));
        }
        else
        {
            return string.Format("[p=halign:{0},size:{1}*{2}][t=fsize:{3},color:{4}]{5}[/t][/p]", "center", 1, 0, 20, "B27F6A", chat.time.ToString("yyyy/MM/dd HH:mm:ss"));
        }
    }

    /// <summary>
    /// System chats go to the system text area and all others to the friend text area. A time
    /// header is added before the first chat, or when more than ChatVO.ShowTimeRate seconds have
    /// passed since the last chat that got a header.
    /// </summary>
    public void AddChat(ChatVO chat)
    {
        UIRichTextAdvanced richText;
        if (chat.isSystem)
        {
            richText = systemRichText;
        }
        else
        {
            richText = friendRichText;
        }

        ChatVO lastShowChat = showChats.Count > 0 ? showChats[0] : null;

        RichTextFormat.TextContentInfo contentInfo = null;

        ChatVO lastTimeShowChat = null;
        if (showTimeChats.Count > 0)
        {
            lastTimeShowChat = showTimeChats[showTimeChats.Count - 1];
        }

        if (lastTimeShowChat == null || ((chat.time - lastTimeShowChat.time).TotalSeconds > ChatVO.ShowTimeRate))
        {
            richText.ApplyString(GetChatTimeCode(chat), true, false);
            showTimeChats.Add(chat);
        }

        // For a cached chat, only the position is decided. A timestamp earlier than showChats[0]
        // is placed at the top without scrolling; for example, timestamp 90 against 100 gives
        // index 0. Later chats are appended and scrolled into view.
        if (chatMessageCache.ContainsKey(chat))
        {
            contentInfo = chatMessageCache[chat];
            if (lastShowChat != null && chat.timestamp < lastShowChat.timestamp)
            {
                richText.ApplyContentInfo(contentInfo, false);
                showChats.Insert(0, chat);
            }
            else
            {
                richText.ApplyContentInfo(contentInfo, true);
                showChats.Add(chat);
                richText.ScrollToBottom(true);
            }
        }
        else
        {
            // Formats and applies the chat with the same top-or-bottom rule, then caches the
            // content that ApplyString returned so later displays can skip parsing.
            string chatMessage = GetChatMessage(chat);

            if (lastShowChat != null && chat.timestamp < lastShowChat.timestamp)
            {
                contentInfo = richText.ApplyString(chatMessage, false);
                showChats.Insert(0, chat);
            }
            else
            {
                contentInfo = richText.ApplyString(chatMessage, true);
                showChats.Add(chat);
                richText.ScrollToBottom(true);
            }

            if (contentInfo != null)
            {
                chatMessageCache.TryAddValue(chat, contentInfo);
            }
        }

        if (proxy.currentChatFriend != null && proxy.currentChatFriend is BottleFriendVO)
        {
        }
    }

    void CheckMaxLine(Transform trans)
    {
    }

    /// <summary>
    /// Clears the local view and the proxy's stored chat only after the user confirms.
    /// </summary>
    public void ClearChatBtnHandler()
    {
        Singleton<MessageBoxManager>.instance.ShowConfirmBox(Singleton<StringTableReader>.instance.GetItem("ClearChatRecord"), result => {
            if (result == MessageBoxManager.Result.ok)
            {
                ClearChats();
                proxy.ClearFriendChat();
            }
        }, true);
    }

    /// <summary>
    /// Clears only the friend text area. Emptying both tracking lists makes the next chat get a
    /// time header, and the static cache is kept.
    /// </summary>
    public void ClearChats()
    {
        friendRichText.Clear();
        showChats.Clear();
        showTimeChats.Clear();
    }

    /// <summary>
    /// Queues a positive role ID for an online-state lookup unless it is already queued. The group
    /// is chosen by the first matching VO type, and any unmatched relation goes to the friend
    /// group.
    /// </summary>
    public void AddFriend(RelationVO friend)
    {
        if (friend.RoleId > 0 && !WillGetOnlineStateRoleIds.Contains(friend.RoleId))
        {
            WillGetOnlineStateRoleIds.Add(friend.RoleId);
        }

        if (friend is BottleFriendVO)
        {
            BottleFriendVO bottleFriend = friend as BottleFriendVO;

            // A bottle friend is dropped when an entry already has the same non-zero BottleId or
            // the same RoleId. For example, a second bottle from role 42 is ignored even with a
            // new BottleId. The other groups have no duplicate check.
            foreach (UITree.UITreeData childData in bottleFriendTreeData.children)
            {
                BottleFriendVO friendVO = childData.data as BottleFriendVO;
                if (friendVO != null && friendVO.BottleId != 0 && friendVO.BottleId == bottleFriend.BottleId)
                {
                    return;
                }

                if (friendVO != null && friendVO.RoleId == bottleFriend.RoleId)
                {
                    return;
                }
            }
            
            UITree.UITreeData data = new UITree.UITreeData();
            data.data = friend;
            bottleFriendTreeData.children.Add(data);
            friendTreeDataChanged = true;
        }
        else if (friend is ChannelIdleVO)
        {
            UITree.UITreeData data = new UITree.UITreeData();
            data.data = friend;
            freeTreeData.children.Add(data);
            playmeteTreeDataChanged = true;
        }
        else if (friend is PlaymateVO)
        {
            UITree.UITreeData data = new UITree.UITreeData();
            data.data = friend;
            playmeteTreeData.children.Add(data);
            playmeteTreeDataChanged = true;
        }
        else if (friend is BlankListFriendVO)
        {
            UITree.UITreeData data = new UITree.UITreeData();
            data.data = friend;
            blankListTreeData.children.Add(data);
            friendTreeDataChanged = true;
        }
        else if (friend is FaceBookFriendVO)
        {
            UITree.UITreeData data = new UITree.UITreeData();
            data.data = friend;
            facebookTreeData.children.Add(data);
            friendTreeDataChanged = true;
        }
        else
        {
            UITree.UITreeData data = new UITree.UITreeData();
            data.data = friend;
            friendTreeData.children.Add(data);
            friendTreeDataChanged = true;
        }
    }

    /// <summary>
    /// Marks both trees dirty. rebuild is passed to ReBuild in the next Update.
    /// </summary>
    void UpdateFriends(bool rebuild = false)
    {
        friendTreeDataChanged = true;
        playmeteTreeDataChanged = true;
        rebuildFriendTree = rebuild;
        rebuildPlaymeteTree = rebuild;
    }

    /// <summary>
    /// Updates both trees, since either may hold this relation. The intimacy labels are refreshed
    /// when it is the current chat partner.
    /// </summary>
    public void UpdateFriend(RelationVO friend)
    {
        friendTree.UpdateData(friend);
        playmeteTree.UpdateData(friend);

        if (friend == proxy.currentChatFriend)
        {
            UpdateCurrentFriendIntimacy();
        }
    }

    /// <summary>
    /// Removes the relation from both trees, because either may hold it.
    /// </summary>
    public void DeleteFriend(RelationVO friend)
    {
        friendTree.RemoveData(friend);
        playmeteTree.RemoveData(friend);
    }

    /// <summary>
    /// Each mail change also calls UpdateMailCountLabel.
    /// </summary>
    public void ClearMails()
    {
        mailList.Clear();
        UpdateMailCountLabel();
    }

    public void AddMail(MailVO mail)
    {
        mailList.AddItem(mail);
        UpdateMailCountLabel();
    }

    void UpdateMailCountLabel()
    {
        UILabel MailCountLabel = gameObject.GetComponentInChildrenByName<UILabel>("MailCountLabel");
        if (MailCountLabel != null)
        {
        }
    }

    public void ShowMail(MailVO mail)
    {
    }

    /// <summary>
    /// Switches tabs by setting the child toggle named "playmateTab".
    /// </summary>
    public void ShowChatFriend()
    {
        GameUtils.GetComponentInChildrenByName<UIToggle>(gameObject, "playmateTab").value = true;
    }

    /// <summary>
    /// Shows the friend tab and selects the relation. Setting chatTime to the server tick moves it
    /// up under the descending chatTime rule in FriendSortFun. The tree then scrolls to it.
    /// </summary>
    public void ShowBottleFriend(long Id)
    {
        GameUtils.GetComponentInChildrenByName<UIToggle>(gameObject, "friendTab").value = true;
        RelationVO vo = FriendManager.instance.GetRelationVO(Id);
        if (vo != null)
        {
            vo.chatTime = Singleton<TimeManager>.instance.GetServerTick();
            SetCurrentFriend(vo);
            friendTree.ScrollToData(vo);
        }
    }

    public void ShowFriendTips()
    {
        Singleton<SystemProxy>.instance.ShowCommonRule("friend_desc");
    }

    /// <summary>
    /// Starts step 0 of the friend guide when that guide is active as the panel animates in.
    /// </summary>
    protected override void ForwardAnimation()
    {
        base.ForwardAnimation();
        ///引导
        if (Singleton<GuideProxy>.instance.curType == GuideType.GetFriend)
        {
            Singleton<GuideProxy>.instance.task_GetFriend(GuideStep.Step_0, this.gameObject.GetComponent<BasePanel>());
        }
    }

    /// <summary>
    /// Online bottle friends come first, then the higher chatTime. For example, a at 200 and b at
    /// 150 gives 150 - 200 = -50, so a comes first.
    /// </summary>
    int BottleFriendSortFun(BottleFriendVO friendvoa, BottleFriendVO friendvob)
    {
        int result = 0;
        if (result == 0)
        {
            bool aonline = roleStatesDic.ContainsKey(friendvoa.RoleId) ? roleStatesDic[friendvoa.RoleId].state != OnlineState.OFFLINE : false;
            bool bonline = roleStatesDic.ContainsKey(friendvob.RoleId) ? roleStatesDic[friendvob.RoleId].state != OnlineState.OFFLINE : false;
            // 在线的排在前面，离线的排在后面
            if (aonline && !bonline)
            {
                result = -1;
            }
            if (!aonline && bonline)
            {
                result = 1;
            }
        }
        if (result == 0)
        {
            result = (int)friendvob.chatTime - (int)friendvoa.chatTime;
        }

        return result;
    }

    /// <summary>
    /// Headers are ordered by sort, so the Facebook group (0) comes before the friend group (1).
    /// Otherwise both nodes are cast to RelationVO, which requires member rows and not a header
    /// mixed with a member.
    /// </summary>
    int FriendSortFun(UITree.UITreeData a, UITree.UITreeData b)
    {
        if (a is TreeItemDate && b is TreeItemDate)
        {
            return ((TreeItemDate)a).sort - ((TreeItemDate)b).sort;
        }
        else
        {
            return FriendSortFun((RelationVO)(a.data), (RelationVO)(b.data));
        }
    }

    /// <summary>
    /// Each rule runs only when the earlier rules tie. The order is: NPCs first, the lover next,
    /// the bottle-friend rule, online before offline, the more recent playmate interaction, then
    /// higher chatTime, Intimacy and level, and finally GetSortI. For example, with all else equal,
    /// Intimacy 30 against 50 gives 50 - 30 = 20, so b comes first.
    /// </summary>
    int FriendSortFun(RelationVO friendvoa, RelationVO friendvob)
    {
        if (friendvoa == null || friendvob == null)
        {
            return -1;
        }

        int result = 0;
        if (result == 0)
        {
            if (friendvoa is SystemNPC && !(friendvob is SystemNPC))
            {
                result = -1;
            }
            if (friendvob is SystemNPC && !(friendvoa is SystemNPC))
            {
                result = 1;
            }
        }

        if (result == 0 && FriendManager.instance.lover != null)
        {
            if (friendvoa.RoleId == FriendManager.instance.lover.RoleId && friendvob.RoleId != FriendManager.instance.lover.RoleId)
            {
                result = -1;
            }
            if (friendvob.RoleId == FriendManager.instance.lover.RoleId && friendvoa.RoleId != FriendManager.instance.lover.RoleId)
            {
                result = 1;
            }
        }

        if (result == 0 && friendvoa is BottleFriendVO && friendvob is BottleFriendVO)
        {
            result = BottleFriendSortFun((BottleFriendVO)friendvoa, (BottleFriendVO)friendvob);
        }

        if (result == 0)
        {
            bool aonline = roleStatesDic.ContainsKey(friendvoa.RoleId) ? roleStatesDic[friendvoa.RoleId].state != OnlineState.OFFLINE : false;
            bool bonline = roleStatesDic.ContainsKey(friendvob.RoleId) ? roleStatesDic[friendvob.RoleId].state != OnlineState.OFFLINE : false;
            // 在线的排在前面，离线的排在后面
            if (aonline && !bonline)
            {
                result = -1;
            }
            if (!aonline && bonline)
            {
                result = 1;
            }
        }

        if (result == 0 && friendvoa is SDO.PlaymateVO && friendvob is SDO.PlaymateVO
            && friendvoa.friendShip != null && friendvob.friendShip != null)
        {
            result = (int)((SDO.PlaymateVO)friendvob).friendShip.recentInteractionTime - (int)((SDO.PlaymateVO)friendvoa).friendShip.recentInteractionTime;
        }

        if (result == 0)
        {
            result = (int)friendvob.chatTime - (int)friendvoa.chatTime;
        }

        if (result == 0)
        {
            result = friendvob.Intimacy - friendvoa.Intimacy;
        }

        if (result == 0)
        {
            result = friendvob.level - friendvoa.level;
        }

        if (result == 0)
        {
            result = GetSortI(friendvoa) - GetSortI(friendvob);
        }
        return result;
    }

    /// <summary>
    /// NPCs sort by ascending npcType. Playmates use their negated addTime, so the one added later
    /// comes first: 300 against 100 gives -300 - (-100) = -200, placing 300 first. Everyone else
    /// gets 0.
    /// </summary>
    int GetSortI(RelationVO f)
    {
        if (f is SystemNPC)
        {
            return (int)((SystemNPC)f).npcType;
        }

        if (f is PlaymateVO)
        {
            return -((PlaymateVO)f).addTime;
        }

        return 0;
    }
}
