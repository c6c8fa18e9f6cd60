/*
 * Drives a ranking panel built on Unity and NGUI: a front page with up to four category leaders, a
 * scrolling menu of eight categories, and a detail view. The detail view shows one category's list
 * for one of three tabs (Single, All, Friend), the player's own row, and a 3D preview of the
 * selected player, couple or guild. Start wires the widgets and sends the first requests through
 * RankProxy. Results come back through the public response methods, which store entries in per-tab
 * dictionaries keyed by rank type and then by rank. Lookup coroutines then add names, genders, VIP
 * levels or guild details and end by calling showRankView, which copies the current type and tab
 * into m_RankItems, the row list shared by all three wrap lists, and then by calling a select
 * method that previews the first row. The request, list and own-row code all read currRankType,
 * curRankTabIndex, curRankMode and changePage, so these must be set before getRankRequest,
 * setMyRank and showRankView run.
 */
using SDO;
using sdolib;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The public get...Resp methods each store one kind of result: the front page, a page of a list, a
/// friend list or an own entry. Each redraws only when the result's type and tab match what is on
/// screen, so results for other categories are just kept for later.
/// </summary>
public class RankPanel : BaseDialogPanel, IRankProxy
{

    /// <summary>
    /// Number of menu tabs, Tab_0 to Tab_7, wired in Start and unhooked in OnDestroy. iconNames and
    /// stringName need at least this many entries, because Start indexes them by tab.
    /// </summary>
    private const int maxMun = 8;

    public UnityEngine.GameObject ranklistprefab;

    /// <summary>
    /// Set in Awake. It builds the rank requests and maps menu indexes to rank types, so Start's
    /// menu loop depends on Awake having run first.
    /// </summary>
    RankProxy proxy;

    /// <summary>
    /// 全部排行榜
    /// </summary>
    private GameObject AllRank;
    /// <summary>
    /// 排行榜详情
    /// </summary>
    private GameObject RankView;
    /// <summary>
    /// 菜单
    /// </summary>
    private GameObject MenuGrid;
    /// <summary>
    /// 首位数据容器
    /// </summary>
    private GameObject FirstContainer;
    /// <summary>
    /// 自己的排行信息
    /// </summary>
    private GameObject Myrank;
    /// <summary>
    /// 标题信息
    /// </summary>
    private GameObject titleInfo;
    /// <summary>
    /// 公会榜的自己
    /// </summary>
    private GameObject MyGuidRank;
    /// <summary>
    /// 情侣榜的自己
    /// </summary>
    private GameObject MyLoverRank;
    /// <summary>
    /// 前三名标识
    /// </summary>
    private UISprite FineSp;
    /// <summary>
    /// 公会的信息
    /// </summary>
    private UISprite guildInfo;

    /// <summary>
    /// 下拉菜单的 customGrid;
    /// </summary>
    private CustomGrid customMenuGrid;

    /// <summary>
    /// Added in Awake. It plays the couple idle effect and the keepsake effect on the two couple
    /// models, and hideLoverPlayer stops it.
    /// </summary>
    private LoverIdleBridge loverIdleBridge;

    /// <summary>
    /// Row count and prefab passed to m_Ranks.Init in Start; the m_Lover and m_Guild fields below
    /// follow the same pattern for the couple and guild lists.
    /// </summary>
    public int m_RankGridCount;
    public GameObject m_RankPrefab;
    public UIWrapContentEx m_RankList;
   /// <summary>
   /// Wrap list for every rank type other than couples and guilds; its rows read m_RankItems
   /// through the ShowRanks overload for RankPanelItem.
   /// </summary>
   public WrapContentImpl<RankPanelItem> m_Ranks = new WrapContentImpl<RankPanelItem>();

   /// <summary>
   /// Rows of the list now on screen, rebuilt by showRankView from the dictionary of the current
   /// type and tab. All three wrap lists and all three select methods index into it, which works
   /// because ResetShow keeps only one list visible at a time.
   /// </summary>
   private List<RankPanelItemVo> m_RankItems = new List<RankPanelItemVo>();

   ////////////////////////////////////////////////////////////////////

    public int m_LoverGridCount;
    public GameObject m_LoverPrefab;
    public UIWrapContentEx m_LoverList;
    /// <summary>
    /// Couple list, visible only while currRankType is RankType_Lover.
    /// </summary>
    public WrapContentImpl<RankPanelLoveItem> m_Lovers = new WrapContentImpl<RankPanelLoveItem>();

    //////////////////////////////////////////////////////////////////////////////////////////

    public int m_GuildGridCount;
    public GameObject m_GuildPrefab;
    public UIWrapContentEx m_GuildList;
    /// <summary>
    /// Guild list, visible only while currRankType is RankType_Guild.
    /// </summary>
    public WrapContentImpl<RankPanelGuildItem> m_Guilds = new WrapContentImpl<RankPanelGuildItem>();


    /// <summary>
    /// Root of the 3D preview. ClickMenuBtn turns it off for menu index 4 and on for any other
    /// index it switches to.
    /// </summary>
    public GameObject avatarShow;

    /// <summary>
    /// Background sprites of the three own-rank rows, found in Start under each row's myBack child.
    /// </summary>
    UISprite myRankBackSp;
    UISprite myGuildRankBackSp;
    UISprite myLoverankBackSp;

    /// <summary>
    /// Shared JoinGuildProxy singleton. Start subscribes GetguildInfoHandler to its guild info
    /// event and OnDestroy removes it, so the singleton stops calling into a destroyed panel.
    /// </summary>
    JoinGuildProxy joinGuildProxy;

    /// <summary>
    /// 加入公会的按钮
    /// </summary>
    private UISprite applyBtn;

    /// <summary>
    /// Guild id last chosen in GuildItemSelect. The apply button sends a join request only while
    /// this is non-zero, and setMyRank resets it to 0 when called with isForce.
    /// </summary>
    private UInt32 currGuildID;

    bool haveGuild;

    /// <summary>
    /// Rank type on screen. RankType_FighterScore stands for the front page, and showRankView,
    /// setMyRank and showFrist skip it.
    /// </summary>
    SDO.RankType currRankType;

    /// <summary>
    /// 0，排行榜详情  1，排行榜首页
    /// </summary>
    int curRankMode;
    /// <summary>
    /// Page number last requested for the current type and tab, with -1 meaning nothing requested.
    /// getRankRequest recomputes it from the stored row count before it decides anything.
    /// </summary>
    int requestedPage;
    /// <summary>
    /// Selects which of the three tab dictionaries is in use. Its integer value matches the name of
    /// the tab toggle GameObject that toggleClick parses.
    /// </summary>
    RankProxy.RankTabIndex curRankTabIndex;

   

    /// <summary>
    /// Tab toggles named 1, 2 and 3 under RankView/Tab/type, stored at name minus 1. ClickMenuBtn
    /// hides index 2 for menu index 4 and shows it for other indexes.
    /// </summary>
    UIToggle[] tabRanks = new UIToggle[3];
    /// <summary>
    /// Preview target whose layer and target are passed to EntityManager.CreatePlayer. Each preview
    /// finishes with DelayShow on it.
    /// </summary>
    UIShow3D show3d;

    /// <summary>
    /// Objects that OnDestroy unhooks from ClickListHandler and destroys, together with
    /// rankPoolGameObject.
    /// </summary>
    List<GameObject> rankListPool;


    GameObject rankPoolGameObject;

    /// <summary>
    /// 排行类型对应的排行数据
    /// </summary>
    Dictionary<SDO.RankType, Dictionary<int, SDO.RankInfoUnit>> allRankDic;

    /// <summary>
    /// Pages of the All tab, keyed by rank type and then by rank, merged by getRankAllResp in mode
    /// 0.
    /// </summary>
    Dictionary<SDO.RankType, Dictionary<int, SDO.RankInfoUnit>> allRankAllDic;

    /// <summary>
    /// Friend tab lists, keyed like allRankDic. Each getFriendRankResp call clears the
    /// sub-dictionary of its type and rebuilds it.
    /// </summary>
    Dictionary<SDO.RankType, Dictionary<int, SDO.RankInfoUnit>> allFriendsRankDic;
    /// <summary>
    /// 只有自己rank信息
    /// </summary>
    Dictionary<SDO.RankType, SDO.RankInfoUnit> mySingle = new Dictionary<RankType, RankInfoUnit>();
    /// <summary>
    /// Own entries from the mode 2 Single response, one per rank type. setMyRank draws nothing
    /// until its type has an entry here. It uses that entry's lastRank as the base for the rank
    /// change and, on the Single and Friend tabs, its showRankValue for consume types.
    /// </summary>
    Dictionary<SDO.RankType, SDO.RankInfoUnit> mySingleRank = new Dictionary<RankType, RankInfoUnit>();
    /// <summary>
    /// Own entries from the mode 2 All response, used by setMyRank on the All tab once they hold
    /// the current type.
    /// </summary>
    Dictionary<SDO.RankType, SDO.RankInfoUnit> myAll;
    /// <summary>
    /// Own entry within the friend lists. The couple and guild friend handlers rebuild it and add a
    /// rank -1 placeholder when the player is not in the list.
    /// </summary>
    Dictionary<SDO.RankType, SDO.RankInfoUnit> myFriends;
    /// <summary>
    /// Entries now on the front page, in slot order; clickFirstItemHandler maps slot Item_n to
    /// element n-1.
    /// </summary>
    List<SDO.RankInfoUnit> firstRankList;
    private static Color alphaColor = new Color(1, 1, 1, 0.5f);
    private static Color norColor = new Color(1, 1, 1, 1);

    /// <summary>
    /// 每一页数据的数量
    /// </summary>
    int dataNum = 10;

    /// <summary>
    /// Passed as the second argument of ResetContent in showRankView and set back to false right
    /// after. ClickMenuBtn and toggleClick set it to true before their rebuild.
    /// </summary>
    bool changePage = false;

    /// <summary>
    /// Maps a rank type to its menu index, filled in Start from proxy.getRankTypeByMenuIndex.
    /// clickFirstItemHandler uses it to highlight the matching tab. Add throws if two menu indexes
    /// map to the same type.
    /// </summary>
    Dictionary<RankType, int> rankmenuDic = new Dictionary<RankType, int>();

    /// <summary>
    /// Icon sprite prefixes by menu index. setMenuBtn appends _1 for the selected tab and _0 for
    /// the rest, so index 3 selected gives level_1.
    /// </summary>
    List<string> iconNames = new List<string>() { "cup", "consume", "consumetoday", "level", "guild", "hron", "lover", "cloth", "challenge" };

    /// <summary>
    /// String keys passed to LanguageManager.Get for the menu tab labels, by menu index.
    /// </summary>
    List<string> stringName = new List<string>() { "AllRank", "AllConsumeRank", "TodayConsumeRank", "LevelRank", "GuildRank", "HornScoreRank", "LoverRank", "ClothRank", "ChallengeRank"};

    MyAvatarShowProxy avatarProxy;

    /// <summary>
    /// Own entry that setMyRank chose for the current type and tab, which clickMyRank previews.
    /// setMyRank clears it only after finding a base entry, so an early return keeps the earlier
    /// value.
    /// </summary>
    SDO.RankInfoUnit currUnit;

    /// <summary>
    /// Rank types the mode 1 Single response lists as open. closeRankList holds the menu types
    /// missing from it, in menu order, and labels the empty front page slots.
    /// </summary>
    List<SDO.RankType> openRankList;

    List<SDO.RankType> closeRankList;

    Dictionary<long, SDO.RoleGeneralInfo> roleGeneralInfoMap;

    /// <summary>
    /// Anchor passed to UIManager.SetPanelPosition so the player info popup opens at this position.
    /// </summary>
    public Transform m_TipsPos;

    /// <summary>
    /// Single-player preview models, one per gender. setAvatar creates each on first use and reuses
    /// it afterwards.
    /// </summary>
    Player girlPlayer;
    Player boyPlayer;
    /// <summary>
    /// Couple preview models. Slot 1 holds the first partner's model and slot 2 the second's, with
    /// one model per gender in each slot; getLoverBack creates them lazily.
    /// </summary>
    Player loverGirl1Player;
    Player loverGirl2Player;
    Player loverboy1Player;
    Player loverboy2Player;

    /// <summary>
    /// First partner's avatar data, stored by the first GetAvatarInfo callback and read by
    /// getLoverBack when the second partner's data arrives.
    /// </summary>
    LoverData loveData;

    /// <summary>
    /// Reused argument object for onClickItem, filled by clickMyRank and showFrist.
    /// </summary>
    RankPanelData currRankPanelData;

    /// <summary>
    /// Reuses a RankProxy and a MyAvatarShowProxy found in children and adds new components only
    /// when none exist. A LoverIdleBridge is always added. Unity runs this before Start, which
    /// needs proxy for its menu loop.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        loverIdleBridge = gameObject.AddComponent<LoverIdleBridge>();
        proxy = gameObject.GetComponentInChildren<RankProxy>();
        if (proxy == null)
        {
            proxy = gameObject.AddComponent<RankProxy>();
        }
        avatarProxy = gameObject.GetComponentInChildren<MyAvatarShowProxy>();
        if (avatarProxy == null)
        {
            avatarProxy = gameObject.AddComponent<MyAvatarShowProxy>();
        }
        roleGeneralInfoMap = new Dictionary<long, RoleGeneralInfo>();
    }

    /// <summary>
    /// Finds the widgets, hooks their events and sends the first requests. Order matters. Each grid
    /// needs Init before its callbacks are set, and the menu loop needs proxy. InitData must run
    /// after curRankTabIndex, curRankMode and currRankType are set, because getRankRequest reads
    /// them.
    /// </summary>
    void Start()
    {
        // Parent object for pooled list objects, destroyed in OnDestroy.
        this.rankPoolGameObject = new GameObject();

        rankListPool = new List<GameObject>();

        allRankDic = new Dictionary<RankType, Dictionary<int, SDO.RankInfoUnit>>();

        allRankAllDic = new Dictionary<RankType, Dictionary<int, SDO.RankInfoUnit>>();

        allFriendsRankDic = new Dictionary<RankType, Dictionary<int, SDO.RankInfoUnit>>();
        // The panel opens on the Single tab in front page mode (curRankMode 1), with requestedPage
        // at -1 meaning nothing requested yet.
        curRankTabIndex = RankProxy.RankTabIndex.Single;

        curRankMode = 1;

        requestedPage = -1;

        currRankType = SDO.RankType.RankType_FighterScore;

        AllRank = gameObject.transform.Find("RankAll").gameObject;

        RankView = gameObject.transform.Find("RankView").gameObject;

        MenuGrid = gameObject.transform.Find("Menu/MenuScroll/MenuGrid").gameObject;

        customMenuGrid = MenuGrid.GetComponent<CustomGrid>();

        // 初始化 grid 
        m_Ranks.Init(this.m_RankGridCount, this.m_RankPrefab, this.m_RankList, null, true);
        
        // Starts the list with no rows; rows appear once showRankView passes a count.
        m_Ranks.ResetContent(0, true, false);
        // s 排行榜
        m_Ranks.Action_ShowItems = new Action<WrapContentImpl<RankPanelItem>, int, int>(this.ShowRanks);
        // s 点击排行榜事件
        RankPanelItem.Action_Select = new Action<int>(this.RankItemSelect);

        // Row and icon callbacks are static fields on the item classes, so they point at this
        // panel until OnDestroy sets them to null.
        RankPanelItem.Action_ClickIcon = new Action<int>(this.RankIconClick);

        // All three lists page the same way. Reaching the bottom calls scrollToBottom, which asks
        // for the next page of the current type and tab when the stored row count allows it.
        m_RankList.onListOnBottom = new UIWrapContentEx.OnListOnBottom((b) => {
            if (b == true)
            {
                this.scrollToBottom();
            }
        });

        m_Lovers.Init(this.m_LoverGridCount, this.m_LoverPrefab, this.m_LoverList, null, true);
        m_Lovers.ResetContent(0, true, false);
        m_Lovers.Action_ShowItems = new Action<WrapContentImpl<RankPanelLoveItem>, int, int>(this.ShowLovers);
        RankPanelLoveItem.Action_Select = new Action<int>(this.LoverItemSelect);
        m_LoverList.onListOnBottom = new UIWrapContentEx.OnListOnBottom((b) =>
        {
            if (b == true)
            {
                this.scrollToBottom();
            }
        });

        m_Guilds.Init(this.m_GuildGridCount, this.m_GuildPrefab, this.m_GuildList, null, true);
        m_Guilds.ResetContent(0, true, false);
        // The guild list uses the ShowRanks overload for RankPanelGuildItem; both overloads read
        // from m_RankItems.
        m_Guilds.Action_ShowItems = new Action<WrapContentImpl<RankPanelGuildItem>, int, int>(this.ShowRanks);
        RankPanelGuildItem.Action_Select = new Action<int>(this.GuildItemSelect);
        m_GuildList.onListOnBottom = new UIWrapContentEx.OnListOnBottom((b) =>
        {
            if (b == true)
            {
                this.scrollToBottom();
            }
        });

        joinGuildProxy = Singleton<JoinGuildProxy>.instance;
        joinGuildProxy.GetguildInfoHandler += GetguildInfoHandler;

        // Front page container holding the slots Item_1 to Item_4.
        FirstContainer = gameObject.transform.Find("RankAll/Contianer").gameObject;
        FirstContainer.SetActive(true);

        // Both arrows share OnPressArrow, which tells them apart by GameObject name.
        UIEventListener.Get(gameObject.transform.Find("Menu/UpArrow").gameObject).onClick += OnPressArrow;
        UIEventListener.Get(gameObject.transform.Find("Menu/DownArrow").gameObject).onClick += OnPressArrow;

        Myrank = gameObject.transform.Find("RankView/Myrank").gameObject;
        MyGuidRank = gameObject.transform.Find("RankView/MyGuidRank").gameObject;
        MyLoverRank = gameObject.transform.Find("RankView/MyLoverRank").gameObject;
        FineSp = gameObject.transform.Find("sproot/FineSp").GetComponent<UISprite>();
        guildInfo = gameObject.transform.Find("guildInfo").GetComponent<UISprite>();
        applyBtn = guildInfo.gameObject.transform.Find("applyBtn").gameObject.GetComponent<UISprite>();
        // Joins only when a guild was chosen in GuildItemSelect and haveGuild is false; in every
        // other case it shows the SelectGuild message.
        UIEventListener.Get(applyBtn.gameObject).onClick += delegate
        {
            if (currGuildID != 0 && !haveGuild)
            {
                joinGuildProxy.joinGuild(currGuildID);
            }
            else
            {
                Singleton<MessageBoxManager>.instance.ShowMessageBox(Singleton<StringTableReader>.instance.GetItem("SelectGuild"));
            }
            
        };
        titleInfo = gameObject.transform.Find("RankView/titleInfo").gameObject;

        show3d = gameObject.transform.Find("AvatarShow/Root").gameObject.GetComponent<UIShow3D>();

        // For each menu tab: hook its click, set its label and unselected icon, and record in
        // rankmenuDic which rank type the tab stands for.
        for (int i = 0; i < maxMun; i++)
        {
            GameObject go = MenuGrid.transform.Find("Tab_" + i).gameObject;
            
            UIEventListener.Get(go).onClick += ClickMenuBtn;
            UILabel tex = go.transform.Find("Label").gameObject.GetComponent<UILabel>();
            tex.text = LanguageManager.Get(stringName[i]);
            Utility.Show(go, true);
            UISprite sp = go.transform.Find("Sprite").gameObject.GetComponent<UISprite>();

            sp.spriteName = iconNames[i] + "_0";
            sp.MakePixelPerfect();

            GameObject go2 = go.transform.Find("Selected").gameObject;

            RankType type = proxy.getRankTypeByMenuIndex(i);

            rankmenuDic.Add(type, i);
        }

        // The toggle GameObjects are named 1 to 3, and toggleClick casts that name to
        // RankProxy.RankTabIndex, so the names must match the enum values.
        for (int i = 1; i <= 3; i++)
        {
            tabRanks[i - 1] = RankView.transform.Find("Tab/type/" + i).gameObject.GetComponent<UIToggle>();
            UIEventListener.Get(tabRanks[i - 1].gameObject).onClick += toggleClick;
        }

        // Clears the four front page slots and hooks their clicks; upDateRankFirst fills them once
        // the front page data and names arrive.
        for (int i = 1; i < 5; i++)
        {
            GameObject go = FirstContainer.transform.Find("Item_" + i).gameObject;
            UILabel roleName = FirstContainer.transform.Find("Item_" + i + "/info/RoleName").gameObject.GetComponent<UILabel>();
            UILabel rankName = FirstContainer.transform.Find("Item_" + i + "/RankName").gameObject.GetComponent<UILabel>();
            roleName.text = string.Empty;
            rankName.text = string.Empty;
            UIEventListener.Get(go).onClick += clickFirstItemHandler;
        }

        UIEventListener.Get(gameObject.transform.Find("Exit").gameObject).onClick += closeHandler;

        RankView.SetActive(false);
        AllRank.SetActive(true);

        // Mode 2 requests for the Single and All tabs. Their answers fill mySingleRank and myAll,
        // which setMyRank needs before it can draw the own row.
        proxy.getRankReq(2, 0, 0, RankProxy.RankTabIndex.Single);

        proxy.getRankReq(2, 0, 0, RankProxy.RankTabIndex.All);

        // With the state set above, getRankRequest finds no FighterScore rows on the Single tab,
        // so requestedPage goes from -1 to 0 and a mode 1 request for page 0 goes out. That
        // request fills the front page.
        InitData();

        setMyAvatar();

        // setMenuBtn(0) highlights the first tab and turns on no title, since titles start at
        // index 1.
        currRankType = RankType.RankType_FighterScore;
        setMenuBtn(0);
        Myrank.SetActive(false);
        MyGuidRank.SetActive(false);
        MyLoverRank.SetActive(false);
        Utility.Hide(FineSp.gameObject);

        myRankBackSp = Myrank.transform.FindChild("myBack").gameObject.GetComponent<UISprite>();
        myGuildRankBackSp = MyGuidRank.transform.FindChild("myBack").gameObject.GetComponent<UISprite>();
        myLoverankBackSp = MyLoverRank.transform.FindChild("myBack").gameObject.GetComponent<UISprite>();
        // Clicking any of the three own rows previews currUnit through onClickItem.
        UIEventListener.Get(Myrank).onClick += clickMyRank;
        UIEventListener.Get(MyLoverRank).onClick += clickMyRank;
        UIEventListener.Get(MyGuidRank).onClick += clickMyRank;

        // Hides all eight titles; setMenuBtn shows one when a category is chosen.
        initTitle();
    }

    void Update()
    {
    }

    /// <summary>
    /// Requests data for the current type and tab, then hides the guild info panel until a guild
    /// row is selected.
    /// </summary>
    private void InitData()
    {
        getRankRequest();

        //临时关闭的排行公会的信息 关闭
        Utility.Hide(guildInfo.gameObject);
    }

    /// <summary>
    /// Selects a guild row and fills the guild info panel from its entry. It also asks for the
    /// guild's member count and declaration, which GetguildInfoHandler writes when the join proxy
    /// answers. Out-of-range indexes, the index already selected and rows without ohterInfo stop it
    /// early, so calling it with 0 on an empty list does nothing.
    /// </summary>
    void GuildItemSelect(int index)
    {
        if (index < 0 || index >= m_RankItems.Count)
        {
            return;
        }

        int old = m_Guilds.selectIndex;
        if (old == index)
        {
            return;
        }

        m_Guilds.selectIndex = index;

        RankPanelItemVo itemVo = m_RankItems[index];

        if (itemVo.unit.ohterInfo == null)
        {
            return;
        }
        // The rank 1 to 3 badge is set here but hidden a few lines below, so guild rows end with
        // no badge.
        if (itemVo.unit.currRank > 0 && itemVo.unit.currRank <= 3)
        {
            Utility.Show(FineSp.gameObject, true);
            FineSp.spriteName = "no." + itemVo.unit.currRank;
        }
        else
        {
            Utility.Hide(FineSp.gameObject);
        }
        // 公会的信息显示
        Utility.Show(guildInfo.gameObject, true);

        Utility.Hide(FineSp.gameObject);

        // The medal texture path is Icon/guild/ plus headID. A headID of 0 hides the texture
        // instead.
        UITexture icon = guildInfo.gameObject.transform.Find("icon/Texture").gameObject.GetComponent<UITexture>();
        if (itemVo.unit.ohterInfo.headID != 0)
        {
            string iconPath = "Icon/guild/" + itemVo.unit.ohterInfo.headID.ToString();
            NGUIUtil.SetUITexturePath(icon, iconPath);
        }
        icon.gameObject.SetActive(itemVo.unit.ohterInfo.headID != 0);

        UILabel guildName = guildInfo.gameObject.transform.Find("guildName").gameObject.GetComponent<UILabel>();
        guildName.text = itemVo.unit.ohterInfo.name;

        UILabel level = guildInfo.gameObject.transform.Find("level").gameObject.GetComponent<UILabel>();
        level.text = "LV." + itemVo.unit.ohterInfo.level;

        UILabel guildId = guildInfo.gameObject.transform.Find("guildId").gameObject.GetComponent<UILabel>();

        guildId.text = itemVo.unit.ohterInfo.entityID.ToString();

        // Kept so the apply button can join this guild.
        currGuildID = (UInt32)itemVo.unit.ohterInfo.entityID;

        UILabel num = guildInfo.gameObject.transform.Find("num").gameObject.GetComponent<UILabel>();
        num.text = string.Empty;

        UILabel info = guildInfo.gameObject.transform.Find("info").gameObject.GetComponent<UILabel>();
        info.text = string.Empty;
        // The answer comes through the GetguildInfoHandler event, which fills the num and info
        // labels cleared just above.
        joinGuildProxy.requstGetGuildInfoList_ByID(itemVo.unit.ohterInfo.entityID);

        PlayerData playerData = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
        
		// Looks up the local player's own guild so getMineGuildInfo can choose between the apply
		// button and the declaration view. Both 3D previews are hidden because guild rows have no
		// model.
		StartCoroutine(GetGuildInfo(playerData.publicInfo.RoleID));
        hidePlayer();
        hideLoverPlayer();
    }

    /// <summary>
    /// Selects a couple row and builds the two-model preview in two steps. First the first
    /// partner's avatar is fetched and stored in loveData. Then, if the row has a second partner
    /// with a non-zero id, that partner's avatar is fetched and getLoverBack places both models. It
    /// has the same range and repeated-index guards as GuildItemSelect.
    /// </summary>
    void LoverItemSelect(int index)
    {
        if (index < 0 || index >= m_RankItems.Count)
        {
            return;
        }

        int old = m_Lovers.selectIndex;
        if (old == index)
        {
            return;
        }

        m_Lovers.selectIndex = index;

        RankPanelItemVo itemVo = m_RankItems[index];
        if (itemVo.unit.currRank > 0 && itemVo.unit.currRank <= 3)
        {
            Utility.Show(FineSp.gameObject, true);
            FineSp.spriteName = "no." + itemVo.unit.currRank;
        }
        else
        {
            Utility.Hide(FineSp.gameObject);
        }

        // Hides the single-player models. setAvatar with RankType_Lover still dresses one of them
        // but does not show it.
        hidePlayer();
        GetAvatarInfo((uint)itemVo.unit.roleInfo.gender, itemVo.unit.roleInfo.entityID, RankType.RankType_Lover, delegate(LoverData _loveData)
         {
             loveData = _loveData;
             if (itemVo.unit.ohterInfo != null && itemVo.unit.ohterInfo.entityID != 0)
             {
                 GetAvatarInfo((uint)itemVo.unit.ohterInfo.gender, itemVo.unit.ohterInfo.entityID, RankType.RankType_Lover, getLoverBack, (int)itemVo.unit.ohterInfo.vipLevel);
             }
         }, (int)itemVo.unit.roleInfo.vipLevel);

        // Runs alongside the avatar fetches. It only plays the keepsake effect if couple models
        // exist in both slots when its own answer arrives.
        PlayLoveTokenEffect(itemVo.unit.roleInfo.entityID);
    }

    /// <summary>
    /// Selects the row first, then opens the player info popup only when the player is in the local
    /// player's zone. If that row was already selected with the popup open, RankItemSelect closes
    /// the popup and this method opens it again straight away.
    /// </summary>
    void RankIconClick(int index)
    {
        this.RankItemSelect(index);
        if (index < 0 || index >= m_RankItems.Count)
        {
            return;
        }

        if (m_RankItems[index].unit.roleInfo.zoneID == SingletonMonoBehaviour<RoleManager>.instance.mZoneId)
        {
            SingletonMonoBehaviour<RoleManager>.instance.ShowSimplePlayerInfo(m_RankItems[index].unit.roleInfo.entityID, SourceChannel.SourceChannel_Rank);
            SingletonBehaviour<UIManager>.instance.SetPanelPosition(UIPath.SimpleRoleInfoPanel, this.m_TipsPos, false);
        }
    }

    /// <summary>
    /// Selects a row of the general list, updates the top-three badge and loads that player's
    /// avatar. Tapping the selected row again while the info popup is open closes the popup
    /// instead. Without the popup open, the same row is simply loaded again.
    /// </summary>
    void RankItemSelect(int index)
    {
        if (index < 0 || index >= m_RankItems.Count)
        {
            return;
        }

        int old = m_Ranks.selectIndex;
        if (old == index && SingletonBehaviour<UIManager>.instance.IsPanelActive(UIPath.SimpleRoleInfoPanel))
        {
            SingletonBehaviour<UIManager>.instance.DestroyPanel(UIPath.SimpleRoleInfoPanel, false, true);
            return;
        }

        m_Ranks.selectIndex = index;

        RankPanelItemVo itemVo = m_RankItems[index];
        if (itemVo.unit.currRank > 0 && itemVo.unit.currRank <= 3)
        {
            Utility.Show(FineSp.gameObject, true);
            // The sprite name is no. plus the rank, so rank 2 gives no.2.
            FineSp.spriteName = "no." + itemVo.unit.currRank;
        }
        else
        {
            Utility.Hide(FineSp.gameObject);
        }

        // The avatar is loaded only when the wrap list has an item for this index.
        RankPanelItem content = this.m_Ranks.GetItem(index);

        if (content != null)
        {
            hideLoverPlayer();
            GetAvatarInfo((uint)itemVo.unit.roleInfo.gender, itemVo.unit.roleInfo.entityID, RankType.RankType_FighterScore, null, (int)itemVo.unit.roleInfo.vipLevel);
        }
    }

    /// <summary>
    /// Wrap-list callback that binds row index of m_RankItems to the visible guild item; indexes
    /// outside the list are ignored.
    /// </summary>
    void ShowRanks(WrapContentImpl<RankPanelGuildItem> impl, int index, int deIndex)
    {
        if (index < 0 || index >= m_RankItems.Count)
        {
            return;
        }
        RankPanelItemVo itemVo = m_RankItems[index];
        impl.SetItem(index, itemVo);
    }

    /// <summary>
    /// Wrap-list callback for the couple list, binding row index of m_RankItems to the visible
    /// item.
    /// </summary>
    void ShowLovers(WrapContentImpl<RankPanelLoveItem> impl, int index, int deIndex)
    {
        if (index < 0 || index >= m_RankItems.Count)
        {
            return;
        }
        RankPanelItemVo itemVo = m_RankItems[index];
        impl.SetItem(index, itemVo);
    }

    /// <summary>
    /// Wrap-list callback for the general list, with the same range guard as the other two.
    /// </summary>
    void ShowRanks(WrapContentImpl<RankPanelItem> impl, int index, int deIndex)
    {
        if (index < 0 || index >= m_RankItems.Count)
        {
            return;
        }
        RankPanelItemVo itemVo = m_RankItems[index];
        impl.SetItem(index, itemVo);
    }

    /// <summary>
    /// Rebuilds the visible list from the stored data of the current type and tab. It does nothing
    /// on the front page or for an unknown tab. A type with no data yet gives an empty list. Rows
    /// follow the order the sub-dictionary enumerates them. The matching container is switched on
    /// first, and changePage is reset after the list reset.
    /// </summary>
    void showRankView()
    {
        if (currRankType == RankType.RankType_FighterScore)
        {
            return;
        }

        Dictionary<RankType, Dictionary<int, RankInfoUnit>> dic = null;
        if (curRankTabIndex == RankProxy.RankTabIndex.Single)
        {
            dic = allRankDic;
        }
        else if (curRankTabIndex == RankProxy.RankTabIndex.All)
        {
            dic = allRankAllDic;
        }
        else if (curRankTabIndex == RankProxy.RankTabIndex.Friend)
        {
            dic = allFriendsRankDic;
        }
        else
        {
            return;
        }
        this.ResetShow();

        m_RankItems.Clear();

        if (dic.ContainsKey(currRankType))
        {
            Dictionary<int, RankInfoUnit> subDic = dic[currRankType];
            foreach (KeyValuePair<int, RankInfoUnit> kvp in subDic)
            {
                RankPanelItemVo itemVo = new RankPanelItemVo();
                itemVo.unit = kvp.Value;
                itemVo.rankType = currRankType;
                itemVo.tab = curRankTabIndex;
                m_RankItems.Add(itemVo);
            }
        }

        // Only the list matching the type gets the new count. The other two keep their old count
        // but stay hidden by ResetShow.
        if (currRankType == RankType.RankType_Lover)
        {
            m_Lovers.ResetContent(m_RankItems.Count, changePage, false);
        }

        else if (currRankType == RankType.RankType_Guild)
        {
            m_Guilds.ResetContent(m_RankItems.Count, changePage, false);
        }
        else
        {
            m_Ranks.ResetContent(m_RankItems.Count, changePage, false);
        }
        changePage = false;
    }

    /// <summary>
    /// Shows exactly one of the three list containers, taken two levels above each wrap content,
    /// according to currRankType.
    /// </summary>
    void ResetShow()
    {
        if (currRankType == RankType.RankType_Lover)
        {
            m_RankList.transform.parent.parent.gameObject.SetActive(false);
            m_LoverList.transform.parent.parent.gameObject.SetActive(true);
            m_GuildList.transform.parent.parent.gameObject.SetActive(false);
        }
        else if (currRankType == RankType.RankType_Guild)
        {
            m_RankList.transform.parent.parent.gameObject.SetActive(false);
            m_LoverList.transform.parent.parent.gameObject.SetActive(false);
            m_GuildList.transform.parent.parent.gameObject.SetActive(true);
        }
        else
        {
            m_RankList.transform.parent.parent.gameObject.SetActive(true);
            m_LoverList.transform.parent.parent.gameObject.SetActive(false);
            m_GuildList.transform.parent.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 处理first数据
    /// </summary>
    /// <param name="lists"></param>
    void getRankFirst(List<RankInfoUnit> lists)
    {
        // Collects ids for the front page lookup. Guild entries give their ohterInfo id, couples
        // give both partners and other types give roleInfo. Repeated role ids are skipped.
        List<long> roleIds = new List<long>();
        List<int> guildIds = new List<int>();

        foreach (RankInfoUnit item in lists)
        {
            if (item.rankType == RankType.RankType_Guild)
            {
                if (item.ohterInfo != null)
                {
                    guildIds.Add((int)item.ohterInfo.entityID);
                }
            }
            else if (item.rankType == RankType.RankType_Lover)
            {
                if (!roleIds.Contains(item.roleInfo.entityID))
                {
                    roleIds.Add(item.roleInfo.entityID);
                }
                if (item.ohterInfo != null)
                {
                    if (!roleIds.Contains(item.ohterInfo.entityID))
                    {
                        roleIds.Add(item.ohterInfo.entityID);
                    }
                }
            }
            else
            {
                if (!roleIds.Contains(item.roleInfo.entityID))
                {
                    roleIds.Add(item.roleInfo.entityID);
                }
            }
        }

        //获取玩家的名字信息
        StartCoroutine(GetRoleData(roleIds.ToArray(), lists, guildIds));
    }

    /// <summary>
    /// Copies names, genders and VIP levels from the role lookup into each front page entry,
    /// including the second partner of couples. It then draws the front page directly or, when
    /// guilds are present, after GetGuildData adds guild names and medals. If the lookup returns
    /// null data, the front page is left unchanged.
    /// </summary>
    IEnumerator GetRoleData(long[] roleIds, List<RankInfoUnit> lists, List<int> guildIds)
    {
        RefData<List<RoleGeneralInfo>> refData = new RefData<List<RoleGeneralInfo>>();
        // Waits for RoleManager to fill refData.data before matching ids.
        yield return StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetRoleRoleGeneralInfo(roleIds, refData));
        if (refData.data != null)
        {
            foreach (RankInfoUnit unit in lists)
            {
                foreach (RoleGeneralInfo generalInfo in refData.data)
                {
                    if (unit.roleInfo.entityID == generalInfo.stRolePublicInfo.nRoleID)
                    {
                        unit.roleInfo.name = generalInfo.stRolePublicInfo.szRoleName;
                        unit.roleInfo.gender = (SDO.Gender)generalInfo.stRolePublicInfo.gender;
                        unit.roleInfo.vipLevel = (uint)generalInfo.stRolePublicInfo.vipLevel;
                    }
                    if (unit.rankType == RankType.RankType_Lover && unit.ohterInfo != null && unit.ohterInfo.entityID == generalInfo.stRolePublicInfo.nRoleID)
                    {
                        unit.ohterInfo.name = generalInfo.stRolePublicInfo.szRoleName;
                        unit.ohterInfo.gender = (SDO.Gender)generalInfo.stRolePublicInfo.gender;
                        unit.ohterInfo.vipLevel = (uint)generalInfo.stRolePublicInfo.vipLevel;
                    }
                }
            }
            // With no guild ids there is nothing more to look up, so the front page is drawn now.
            if (guildIds.Count == 0)
            {
                upDateRankFirst(lists);
            }
            else
            {
                StartCoroutine(GetGuildData(guildIds.ToArray(), lists));
            }
        }
    }

    /// <summary>
    /// Requests guild details by id for the front page. It copies name, medal, level and zone into
    /// guild entries, taking the first matching guild for each entry. upDateRankFirst runs only
    /// when the request returns without error.
    /// </summary>
    IEnumerator GetGuildData(int[] roleIds, List<RankInfoUnit> lists)
    {
        RLSGetGuildInfoListByIDReq req = new RLSGetGuildInfoListByIDReq();
        req.arrGuildID.AddRange(roleIds);
        WaitForResp<RLSGetGuildInfoListByIDReq, RLSGetGuildInfoListByIDResp> net = new WaitForResp<RLSGetGuildInfoListByIDReq, RLSGetGuildInfoListByIDResp>(req, true);
        yield return StartCoroutine(net);

        if (net.error == null)
        {
            foreach (RankInfoUnit unit in lists)
            {
                foreach (GuildInfo guildInfo in net.resp.arrGuildInfo)
                {
                    if (unit.ohterInfo != null && unit.ohterInfo.entityID == guildInfo.guildID && unit.rankType == RankType.RankType_Guild)
                    {
                        unit.ohterInfo.name = guildInfo.guildName;
                        unit.ohterInfo.headID = guildInfo.guildMedal;
                        unit.ohterInfo.level = guildInfo.guildLevel;
                        unit.ohterInfo.zoneID = (uint)guildInfo.nZoneID;
                        break;
                    }
                }
            }
            upDateRankFirst(lists);
        }
    }

    /// <summary>
    /// 刷新排行榜第一屏的排行数据
    /// </summary>
    /// <param name="list"></param>
    void upDateRankFirst(List<RankInfoUnit> list)
    {
        firstRankList = list;
        // Counts the empty slots so each one takes the next closed type.
        int closeIndex = 0;
        for (int i = 1; i < 5; i++)
        {
            UILabel roleName = FirstContainer.transform.Find("Item_" + i + "/info/RoleName").gameObject.GetComponent<UILabel>();
            UILabel rankName = FirstContainer.transform.Find("Item_" + i + "/RankName").gameObject.GetComponent<UILabel>();
            GameObject icon = FirstContainer.transform.Find("Item_" + i + "/info/photoBg/Texture").gameObject;

            GameObject info = FirstContainer.transform.Find("Item_" + i + "/info").gameObject;
            GameObject info2 = FirstContainer.transform.Find("Item_" + i + "/info2").gameObject;
            //没开放的界面生成文本
            GameObject infoLable = FirstContainer.transform.Find("Item_" + i + "/infoLable").gameObject;
            // Every slot starts hidden and blank, so labels from an earlier call do not stay
            // visible.
            Utility.Hide(infoLable);
            Utility.Hide(info2);
            roleName.text = string.Empty;
            rankName.text = string.Empty;
            if (list.Count < i)
            {
                Utility.Hide(icon);
                Utility.Hide(info);
                Utility.Show(infoLable, true);
                if (closeRankList != null && closeRankList.Count > closeIndex)
                {
                    string rankNameType = proxy.getRankNameType(closeRankList[closeIndex]);
                    rankName.text = rankNameType;
                }
                closeIndex++;
                continue;
            }

            RankInfoUnit item = list[i - 1];
            if (item.rankType == RankType.RankType_Lover)
            {
                Utility.Hide(info);
                Utility.Hide(icon);
                Utility.Show(info2, true);

                UITexture mIcon = info2.transform.Find("photoBg_1/Texture").GetComponent<UITexture>();
                UITexture mIcon2 = info2.transform.Find("photoBg_2/Texture").GetComponent<UITexture>();

                UILabel role1 = info2.transform.Find("RoleName_1").GetComponent<UILabel>();
                UILabel role2 = info2.transform.Find("RoleName_2").GetComponent<UILabel>();

                UISprite mIcon_1 = info2.transform.Find("sex_1").GetComponent<UISprite>();
                UISprite mIcon_2 = info2.transform.Find("sex_2").GetComponent<UISprite>();

                string LoverIconUrl = RoleManager.HeadPhotoUrl(item.roleInfo.gender, (int)item.roleInfo.headID, (int)item.roleInfo.headType);

                // A couple without ohterInfo leaves the slot with info2 shown and its rank name
                // blank.
                if (item.ohterInfo == null)
                {
                    continue;
                }

                string LoverHerIconUrl = RoleManager.HeadPhotoUrl(item.ohterInfo.gender, (int)item.ohterInfo.headID, (int)item.ohterInfo.headType);

                // Both photos are loaded by role id.
                NGUIUtil.SetRolePhotoIcon(mIcon, item.roleInfo.entityID);
                NGUIUtil.SetRolePhotoIcon(mIcon2, item.ohterInfo.entityID);

                //昵称显示修改。
                string name = FriendManager.instance.GetFriendNickName(item.roleInfo.entityID);
                // A friend nickname, when one is set, replaces the name from the rank data.
                if (string.IsNullOrEmpty(name))
                {
                    role1.text = item.roleInfo.name;
                }
                else
                {
                    role1.text = name;
                }

                name = FriendManager.instance.GetFriendNickName(item.ohterInfo.entityID);
                if (string.IsNullOrEmpty(name))
                {
                    role2.text = item.ohterInfo.name;
                }
                else
                {
                    role2.text = name;
                }

                // Any gender other than Gender_Male shows the girl sprite, for both partners.
                if (item.roleInfo.gender == SDO.Gender.Gender_Male)
                {
                    mIcon_1.spriteName = "boy";
                }
                else
                {
                    mIcon_1.spriteName = "girl";
                }

                if (item.ohterInfo.gender == SDO.Gender.Gender_Male)
                {
                    mIcon_2.spriteName = "boy";
                }
                else
                {
                    mIcon_2.spriteName = "girl";
                }


                string rankNameType = proxy.getRankNameType(item.rankType);
                rankName.text = rankNameType;
            }
            else
            {
                Utility.Show(icon, true);
                Utility.Show(info, true);
                string rankNameType = proxy.getRankNameType(item.rankType);
                rankName.text = rankNameType;

                UITexture texture = icon.GetComponent<UITexture>();
                if (texture != null)
                {
                    string iconUrl = string.Empty;
                    // Guild slots show the medal and guild name from ohterInfo. The name stays
                    // blank when ohterInfo is missing.
                    if (item.rankType == RankType.RankType_Guild)
                    {
                        if (item.ohterInfo != null)
                        {
                            iconUrl = "Icon/guild/" + item.ohterInfo.headID.ToString();
                            roleName.text = item.ohterInfo.name;
                            NGUIUtil.SetUITexturePath(texture, iconUrl);
                        }
                    }
                    else if (item.rankType != RankType.RankType_Lover)
                    {
                        iconUrl = RoleManager.HeadPhotoUrl(item.roleInfo.gender, (int)item.roleInfo.headID, (int)item.roleInfo.headType);
                        //昵称显示修改。
                        string name = FriendManager.instance.GetFriendNickName(item.roleInfo.entityID);
                        if (string.IsNullOrEmpty(name))
                        {
                            roleName.text = item.roleInfo.name;
                        }
                        else
                        {
                            roleName.text = name;
                        }


                        NGUIUtil.SetRolePhotoIcon(texture, item.roleInfo.entityID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deactivates the title children named 1 to 8; setMenuBtn turns one back on.
    /// </summary>
    void initTitle()
    {
        for (int i = 1; i <= 8; i++)
        {
            titleInfo.transform.Find(i.ToString()).gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 主菜单的点击事件
    /// </summary>
    /// <param name="btn"></param>
    void ClickMenuBtn(GameObject btn)
    {
        string name = btn.name;
        int index = int.Parse(name.Split('_')[1]);
        RankType type = proxy.getRankTypeByMenuIndex(index);

        if (type == currRankType)
        {
            return;
        }
        currRankType = type;

        initTitle();

        //关闭公会和情侣

        Myrank.SetActive(false);
        MyGuidRank.SetActive(false);
        MyLoverRank.SetActive(false);

        if (guildInfo != null)
        {
            Utility.Hide(guildInfo.gameObject);
        }

        if (index == 0)
        {
            hideLoverPlayer();
            hidePlayer();
            setMyAvatar();
        }
        else if (index == 4)
        {
            if(girlPlayer) Utility.Hide(girlPlayer.gameObject);
            if(boyPlayer)Utility.Hide(boyPlayer.gameObject);
            Utility.Hide(FineSp.gameObject);
            // The third toggle is hidden further down for this index, so a Friend selection is
            // replaced by Single and the Single toggle is switched on.
            if (curRankTabIndex == RankProxy.RankTabIndex.Friend)
            {
                curRankTabIndex = RankProxy.RankTabIndex.Single;
                // Toggles sit at enum value minus 1, matching their names 1 to 3.
                tabRanks[(int)curRankTabIndex-1].value = true;
            }
        }

        avatarShow.SetActive(!(index == 4));

        tabRanks[2].gameObject.SetActive(!(index == 4));

        setMenuBtn(index);
        // FighterScore returns to the front page in mode 1. Other types open the detail view in
        // mode 0 and set changePage for the next rebuild.
        if (currRankType == RankType.RankType_FighterScore)
        {
            if (!AllRank.activeSelf)
            {
                AllRank.SetActive(true);
                RankView.SetActive(false);
            }
            curRankMode = 1;
        }
        else
        {
            if (!RankView.activeSelf)
            {
                AllRank.SetActive(false);
                RankView.SetActive(true);
            }
            curRankMode = 0;
            changePage = true;
        }
        // Order: the request goes first, then the own row, which may send its own mode 2 request,
        // then the list from whatever is already stored. Later responses redraw again.
        getRankRequest();
        setMyRank(true);
        showRankView();
        // Previews the first row with the select method matching the list type; the front page has
        // none. Each select method returns early while the list is still empty.
        if (currRankType == RankType.RankType_FighterScore)
        {

        }
        else if (currRankType == RankType.RankType_Guild)
        {
            GuildItemSelect(0);
        }
        else if (currRankType == RankType.RankType_Lover)
        {
            LoverItemSelect(0);
        }
        else
        {
            RankItemSelect(0);
        }

    }

    /// <summary>
    /// 选择的显示方式
    /// </summary>
    /// <param name="btn"></param>
    public void toggleClick(GameObject btn)
    {
        int index = int.Parse(btn.name);

        RankProxy.RankTabIndex newTabIndex = (RankProxy.RankTabIndex)index;
        if (newTabIndex == curRankTabIndex)
        {
            return;
        }
        changePage = true;
        curRankTabIndex = newTabIndex;
        getRankRequest();
        showRankView();
        if (currRankType == RankType.RankType_FighterScore)
        {

        }
        else if (currRankType == RankType.RankType_Guild)
        {
            GuildItemSelect(0);
        }
        else if (currRankType == RankType.RankType_Lover)
        {
            LoverItemSelect(0);
        }
        else
        {
            RankItemSelect(0);
        }
        setMyRank(false);
    }

    /// <summary>
    /// Highlights tab v and resets the other seven. The selected tab gets the yellow background,
    /// the _1 icon and the first colour of each label pair; the others get the red background, _0
    /// and the second colours. Title child v is turned on when v is above 0, and callers hide the
    /// previous title first with initTitle.
    /// </summary>
    void setMenuBtn(int v)
    {
        for (int i = 0; i < 8; i++)
        {
            GameObject SelectedGo = MenuGrid.transform.Find("Tab_" + i + "/Selected").gameObject;

            UISprite SelectSp = SelectedGo.GetComponent<UISprite>();

            SelectSp.spriteName = v == i ? "btn_yellow_up" : "btn_red_up";

            GameObject timage = MenuGrid.transform.Find("Tab_" + i + "/Sprite").gameObject;

            UISprite typeSprite = timage.GetComponent<UISprite>();
            typeSprite.spriteName = iconNames[i] + (v == i ? "_1" : "_0");

            GameObject temptext = MenuGrid.transform.Find("Tab_" + i + "/Label").gameObject;

            UILabel label = temptext.GetComponent<UILabel>();
            // Label and outline colours come from GameUtils.IntToColor; the first value of each
            // pair is for the selected tab.
            label.color = v == i ? GameUtils.IntToColor(0x683A0DFF) : GameUtils.IntToColor(0xFFFFFFFF);
            label.effectColor = v == i ? GameUtils.IntToColor(0xC39A1FFF) : GameUtils.IntToColor(0xA43B51FF);
        }
        if (v != 0)
        {
            titleInfo.transform.Find(v.ToString()).gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Scrolls the menu grid by two cells: up for the UpArrow button, down for any other.
    /// </summary>
    private void OnPressArrow(GameObject btn)
    {
        if (btn.name == "UpArrow")
        {
            customMenuGrid.dragByCell(true, 2);
        }
        else
        {
            customMenuGrid.dragByCell(false, 2);
        }
        

    }

    /// <summary>
    /// Logs the clicked object's name; OnDestroy removes this handler from the pooled objects.
    /// </summary>
    void ClickListHandler(GameObject btn)
    {
        DebugerLog.Log(btn.name);
    }

    /// <summary>
    /// Draws the player's own row for the current type and tab, using the mySingleRank entry as the
    /// base. The entry shown comes from myFriends on the Friend tab, from myAll on the All tab once
    /// it holds the type, and from mySingle otherwise. The rank change is base lastRank minus
    /// current rank: 8 minus 5 gives 3 and an up arrow. A base lastRank of -1 leaves the change at
    /// 0. With isForce it also clears currGuildID and previews the own entry.
    /// </summary>
    void setMyRank(bool isForce)
    {
        // -1 is the unranked value, shown as the no_rank text.
        int currRank = -1;
        int lastRank = 0;
        
        Myrank.SetActive(false);
        MyGuidRank.SetActive(false);
        MyLoverRank.SetActive(false);
        // The front page has no own row, so all three rows stay hidden.
        if (currRankType == RankType.RankType_FighterScore)
        {
            return;
        }

        RankInfoUnit baseUnit = null;
        if (mySingleRank.ContainsKey(currRankType))
        {
            baseUnit = mySingleRank[currRankType];
        }
        else
        {
            // Without a base entry from the mode 2 response nothing is drawn.
            return;
        }
        currUnit = null;
        RankInfoUnit unit = null;
        // The Friend branch needs myFriends to hold the type; otherwise Single or All data is
        // used, even on the Friend tab.
        if (curRankTabIndex == RankProxy.RankTabIndex.Friend && myFriends!=null && myFriends.ContainsKey(currRankType))
        {
            currRank = myFriends[currRankType].currRank;
            currUnit = unit = myFriends[currRankType];
            if (baseUnit.lastRank != -1)
            {
                lastRank = baseUnit.lastRank - currRank;
            }
        }
        else
        {
            currRank = mySingleRank[currRankType].currRank;
            Dictionary<RankType, RankInfoUnit> dic = mySingle;
            // On the All tab the own entry and its ranks come from the All-tab own ranks, once
            // they hold this category.
            if (curRankTabIndex == RankProxy.RankTabIndex.All && myAll != null && myAll.ContainsKey(currRankType))
            {
                baseUnit = myAll[currRankType];
                currRank = baseUnit.currRank;
                dic = myAll;
            }
            // If mySingle has no entry yet, a mode 2 Single request for this type is sent and
            // drawing stops. The getSelfRankResp handlers redraw when their data for the current
            // type arrives.
            if (!dic.ContainsKey(currRankType))
            {
               
                proxy.getRankReq(2, currRankType, 0, RankProxy.RankTabIndex.Single);
                return;
            }
            currUnit = unit = dic[currRankType];
            if (baseUnit.lastRank != -1)
            {
                lastRank = baseUnit.lastRank - currRank;
            }
        }

        // Only a menu change drops the selected guild; a redraw of the own row keeps it.
        if (isForce)
        {
            currGuildID = 0;
        }

        UISprite fontUp = null;
        UISprite fontDown = null;
        UILabel RankChangeNum = null;
        UILabel RankValue = null;
        UILabel roleName = null;
        GameObject RankNumObject = null;
        GameObject RankIcon = null;

        // Guild row: no rank change arrows. The guild level and value show only when ohterInfo
        // exists, and the medal only when its headID is non-zero.
        if (currRankType == RankType.RankType_Guild)
        {
            MyGuidRank.SetActive(true);

            fontUp = null;
            fontDown = null;

            UISprite icon = gameObject.transform.Find("RankView/MyGuidRank/photoBg").gameObject.GetComponent<UISprite>();
            // The photo frame sprite is disabled and the medal texture is used in its place.
            icon.enabled=false;
           UITexture texture =  icon.gameObject.transform.FindChild("Texture").gameObject.GetComponent<UITexture>();
            if (unit.ohterInfo != null && unit.ohterInfo.headID !=0)
            {
                string iconPath = "Icon/guild/" + unit.ohterInfo.headID.ToString();
                if (texture != null)
                {
                    NGUIUtil.SetUITexturePath(texture, iconPath);
                }
            }

            texture.gameObject.SetActive(unit.ohterInfo != null && unit.ohterInfo.headID != 0);

            RankChangeNum = null;
            roleName = gameObject.transform.Find("RankView/MyGuidRank/RoleName").gameObject.GetComponent<UILabel>();

            UILabel gLv = gameObject.transform.Find("RankView/MyGuidRank/guildLv").gameObject.GetComponent<UILabel>();

            gLv.gameObject.SetActive(unit.ohterInfo != null);

            if (unit.ohterInfo != null)
            {
                gLv.text = "LV." + unit.ohterInfo.level;
            }

            RankNumObject = gameObject.transform.Find("RankView/MyGuidRank/RankNum").gameObject;
            RankIcon = gameObject.transform.Find("RankView/MyGuidRank/RankIcon").gameObject;

            RankValue = gameObject.transform.Find("RankView/MyGuidRank/RankValue").gameObject.GetComponent<UILabel>();
            RankValue.gameObject.SetActive(unit.ohterInfo != null);


            // A forced redraw also previews the own entry, which for guilds refreshes the own
            // guild info.
            if (isForce)
            {
                clickMyRank(MyGuidRank);
            }
        }
        else if (currRankType == RankType.RankType_Lover)
        {
            // Couple row: two names with friend nicknames, VIP badges and gender icons. A missing
            // partner gets a blank name and hidden badge, and its gender icon is hidden when the
            // partner is missing or has id 0.
            MyLoverRank.SetActive(true);
            string imgUrl = string.Empty;
            fontUp = gameObject.transform.Find("RankView/MyLoverRank/UpState").gameObject.GetComponent<UISprite>();
            fontDown = gameObject.transform.Find("RankView/MyLoverRank/balance").gameObject.GetComponent<UISprite>();
            RankChangeNum = gameObject.transform.Find("RankView/MyLoverRank/RankChangeNum").gameObject.GetComponent<UILabel>();
            RankValue = gameObject.transform.Find("RankView/MyLoverRank/RankValue").gameObject.GetComponent<UILabel>();
            roleName = null;

            UITable tableUp = gameObject.transform.Find("RankView/MyLoverRank/upTable").gameObject.GetComponent<UITable>();
            UITable tableDown = gameObject.transform.Find("RankView/MyLoverRank/downTable").gameObject.GetComponent<UITable>();

            UISprite vipUp = gameObject.transform.Find("RankView/MyLoverRank/upTable/vip").gameObject.GetComponent<UISprite>();
            UISprite vipDown = gameObject.transform.Find("RankView/MyLoverRank/downTable/vip").gameObject.GetComponent<UISprite>();
            UILabel upName = gameObject.transform.Find("RankView/MyLoverRank/upTable/upName").gameObject.GetComponent<UILabel>();
            UILabel downName = gameObject.transform.Find("RankView/MyLoverRank/downTable/downName").gameObject.GetComponent<UILabel>();
            UISprite iconUp = gameObject.transform.Find("RankView/MyLoverRank/iconUp").gameObject.GetComponent<UISprite>();
            UISprite iconDown = gameObject.transform.Find("RankView/MyLoverRank/iconDown").gameObject.GetComponent<UISprite>();
            if (unit.roleInfo != null)
            {
                //昵称显示修改。
                string name = FriendManager.instance.GetFriendNickName(unit.roleInfo.entityID);
                if (string.IsNullOrEmpty(name))
                {
                    upName.text = unit.roleInfo.name;
                }
                else
                {
                    upName.text = name;
                }

                // The VIP sprite is VIP plus the level, so level 3 gives VIP3; level 0 hides the
                // badge.
                vipUp.gameObject.SetActive(unit.roleInfo.vipLevel != 0);
                if (unit.roleInfo.vipLevel > 0)
                {
                    vipUp.spriteName = "VIP" + unit.roleInfo.vipLevel.ToString();
                }

                // Rearranges the table's children after the name and badge have changed.
                tableUp.Reposition();
            }
            else
            {
                vipUp.gameObject.SetActive(false);
                upName.text = string.Empty;

            }
            if (unit.ohterInfo != null)
            {
                string name = FriendManager.instance.GetFriendNickName(unit.ohterInfo.entityID);
                if (string.IsNullOrEmpty(name))
                {
                    downName.text = unit.ohterInfo.name;
                }
                else
                {
                    downName.text = name;
                }

                vipDown.gameObject.SetActive(unit.ohterInfo.vipLevel != 0);
                if (unit.ohterInfo.vipLevel > 0)
                {
                    vipDown.spriteName = "VIP" + unit.ohterInfo.vipLevel.ToString();
                }

                tableDown.Reposition();
            }
            else
            {
                vipDown.gameObject.SetActive(false);
                downName.text = string.Empty;
            }

            if (unit.roleInfo != null && unit.roleInfo.gender == SDO.Gender.Gender_Male)
            {
                iconUp.spriteName = "boy";
            }
            else
            {
                iconUp.spriteName = "girl";
            }

            if (unit.ohterInfo != null && unit.ohterInfo.gender == SDO.Gender.Gender_Male)
            {
                iconDown.spriteName = "boy";
            }
            else
            {
                iconDown.spriteName = "girl";
            }

            iconUp.gameObject.SetActive(unit.roleInfo != null && unit.roleInfo.entityID != 0);
            iconDown.gameObject.SetActive(unit.ohterInfo != null && unit.ohterInfo.entityID != 0);

            RankNumObject = gameObject.transform.Find("RankView/MyLoverRank/RankNum").gameObject;
            RankIcon = gameObject.transform.Find("RankView/MyLoverRank/RankIcon").gameObject;

            if (isForce)
            {
                clickMyRank(MyLoverRank);
            }
        }
        else
        {
            // Other types: the name and gender icon come from the local player data, and the photo
            // from the entry's role id.
            Myrank.SetActive(true);
            fontUp = gameObject.transform.Find("RankView/Myrank/UpState").gameObject.GetComponent<UISprite>();
            fontDown = gameObject.transform.Find("RankView/Myrank/balance").gameObject.GetComponent<UISprite>();
            Utility.Hide(fontUp.gameObject);
            Utility.Hide(fontDown.gameObject);
            UISprite sex = gameObject.transform.Find("RankView/Myrank/sex").gameObject.GetComponent<UISprite>();

            PlayerData playerData = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
            // Gender 1 shows the boy icon and any other value the girl icon, matching setAvatar's
            // use of 1 for the boy model.
            if (playerData.publicInfo.Gender == 1)
            {
                sex.spriteName = "boy";
            }
            else
            {
                sex.spriteName = "girl";
            }

            RankChangeNum = gameObject.transform.Find("RankView/Myrank/RankChangeNum").gameObject.GetComponent<UILabel>();
            roleName = gameObject.transform.Find("RankView/Myrank/RoleName").gameObject.GetComponent<UILabel>();
            roleName.text = playerData.publicInfo.Nick;
            RankValue = gameObject.transform.Find("RankView/Myrank/RankValue").gameObject.GetComponent<UILabel>();
            RankNumObject = gameObject.transform.Find("RankView/Myrank/RankNum").gameObject;
            RankIcon = gameObject.transform.Find("RankView/Myrank/RankIcon").gameObject;
            UITexture texture = gameObject.transform.Find("RankView/Myrank/photoBg/Texture").gameObject.GetComponent<UITexture>();
            if (unit.roleInfo != null)
            {
                NGUIUtil.SetRolePhotoIcon(texture, unit.roleInfo.entityID);
            }

            if (isForce)
            {
                clickMyRank(Myrank);
            }
        }

        if (roleName != null && currRankType == RankType.RankType_Guild)
        {
            if (unit.ohterInfo != null)
            {
                roleName.text = unit.ohterInfo.name;
            }
            else
            {
                roleName.text = string.Empty;
            }
        }

        if (RankValue != null)
        {
            // Consume types show the value of the base entry (mySingleRank, or myAll on the All
            // tab); other types show the value of the displayed entry.
            if (currRankType == RankType.RankType_TodayConsume || currRankType == RankType.RankType_AllConsume)
            {
                RankValue.text = baseUnit.showRankValue.ToString();
            }
            else
            {
                RankValue.text = unit.showRankValue.ToString();
            }
        }

        // Rank display: -1 gives the no_rank text, values below 4 give the sprite level plus the
        // rank (rank 2 gives level2), and higher ranks show the number itself.
        if (RankIcon != null && RankNumObject != null)
        {
            if (currRank == -1)
            {
                RankIcon.SetActive(false);
                RankNumObject.SetActive(true);
                RankNumObject.GetComponent<UILabel>().text = Singleton<StringTableReader>.instance.GetItem("no_rank");
            }
            else if (currRank < 4)
            {
                RankIcon.SetActive(true);
                RankNumObject.SetActive(false);
                RankIcon.GetComponent<UISprite>().spriteName = "level" + currRank;
            }
            else
            {
                RankIcon.SetActive(false);
                RankNumObject.SetActive(true);
                RankNumObject.GetComponent<UILabel>().text = currRank.ToString();
            }
        }

        // Arrows exist only on the couple row and the general row. A positive change shows the up
        // sprite with its size. A negative one shows the down sprite on the same object with the
        // absolute size, so -2 shows 2. Zero shows the balance sprite with a blank count.
        if (fontUp != null && fontDown != null)
        {
            if (lastRank > 0)
            {
                fontUp.spriteName = "up";
                Utility.Show(fontUp.gameObject, true);
                Utility.Hide(fontDown.gameObject);
                if (RankChangeNum != null)
                {
                    RankChangeNum.text = Mathf.Abs(lastRank).ToString();
                }

            }
            else if (lastRank < 0)
            {
                fontUp.spriteName = "down";
                Utility.Show(fontUp.gameObject, true);
                Utility.Hide(fontDown.gameObject);
                if (RankChangeNum != null)
                {
                    RankChangeNum.text = Mathf.Abs(lastRank).ToString();
                }

            }
            else
            {
                Utility.Hide(fontUp.gameObject);
                RankChangeNum.text = " ";
                Utility.Show(fontDown.gameObject, true);

            }
        }
    }

   
    /// <summary>
    /// Called when any of the three lists reaches its bottom.
    /// </summary>
    void scrollToBottom()
    {
        getRankRequest(true);
    }

    /// <summary>
    /// Decides whether to request a page for the current type, tab and mode, at dataNum rows per
    /// page. requestedPage is first derived from the stored count: 0 rows give -1, and 25 rows give
    /// 25 / 10 - 1 = 1. At the bottom the next page is rankCount / 10, which is 2 here and is
    /// requested because it is above 1. Otherwise a page is requested only when the type has no
    /// rows yet, and then it is page 0.
    /// </summary>
    void getRankRequest(bool bottom = false)
    {
        Dictionary<RankType, Dictionary<int, RankInfoUnit>> dic = null;
        if (curRankTabIndex == RankProxy.RankTabIndex.Single)
        {
            dic = allRankDic;
        }
        else if (curRankTabIndex == RankProxy.RankTabIndex.All)
        {
            dic = allRankAllDic;
        }
        else if (curRankTabIndex == RankProxy.RankTabIndex.Friend)
        {
            // An unknown tab leaves dic null and counts as zero rows.
            dic = allFriendsRankDic;
        }
        int currBg = 0;
        int rankCount = 0;
        if (dic != null && dic.ContainsKey(currRankType))
        {
            Dictionary<int, RankInfoUnit> subDic = dic[currRankType];
            rankCount = subDic.Count;
        }
        requestedPage = rankCount == 0 ? -1 : rankCount / dataNum - 1;
        if (bottom)
        {
            currBg = rankCount / dataNum;
            // With 5 rows, requestedPage is -1 and currBg is 0, so page 0 is requested again.
            if (currBg > requestedPage)
            {
                requestedPage = currBg;
                proxy.getRankReq(curRankMode, currRankType, requestedPage, curRankTabIndex);
            }
        }
        else
        {
            if (requestedPage == -1)
            {
                requestedPage = 0;
                proxy.getRankReq(curRankMode, currRankType, 0, curRankTabIndex);
            }
        }
    }

    /// <summary>
    /// Stores the player's own entry for a role rank type in mySingle from a response carrying
    /// exactly one role; any other count is ignored. Name, gender and id come from the role info,
    /// and both rank values from arrValue[0]. The own row is redrawn when this type is on screen.
    /// </summary>
    public void getSelfRankResp_Role(RankType type, SDO.PDBGetRoleRankInfoResp resp)
    {
        if (resp.arrRoleGeneralInfo.Count != 1)
        {
            return;
        }
        RoleGeneralInfo generalInfo = resp.arrRoleGeneralInfo[0];
        SDO.RankInfoUnit unit = new SDO.RankInfoUnit();
        unit.rankType = type;
        unit.roleInfo = new RankRoleUnit();

        unit.roleInfo.name = generalInfo.stRolePublicInfo.szRoleName;
        unit.roleInfo.gender = (SDO.Gender)generalInfo.stRolePublicInfo.gender;
        unit.roleInfo.entityID = generalInfo.stRolePublicInfo.nRoleID;
        unit.rankValue = (long)resp.arrValue[0];
        unit.showRankValue = (long)resp.arrValue[0];
        mySingle[unit.rankType] = unit;
        if (currRankType == type)
        {
            setMyRank(false);
        }
    }

    /// <summary>
    /// Builds the player's own couple entry. ohterInfo is the local player when the response's
    /// roleID is the local role; otherwise it is the matching friend, or left at default values
    /// when no friend matches. roleInfo is the lover. rankValue comes from arrValue[0], but the
    /// shown value is the lover level. GetRoleData_Self then refreshes the names and redraws the
    /// own row.
    /// </summary>
    public void getSelfRankResp_Lover(RankType type, RLSGetLoverRankInfoResp resp)
    {
        if (resp.arrLoverInfo.Count != 1)
        {
            return;
        }
        LoverInfo loverInfo = resp.arrLoverInfo[0];
        List<long> ids = new List<long>();
        SDO.RankInfoUnit unit = new SDO.RankInfoUnit();

        unit.rankType = type;
        unit.ohterInfo = new RankRoleUnit();

        if (loverInfo.roleID == SingletonMonoBehaviour<RoleManager>.instance.RoleId)
        {
            unit.ohterInfo.name = SingletonMonoBehaviour<RoleManager>.instance.RoleName;
            unit.ohterInfo.gender = (SDO.Gender)SingletonMonoBehaviour<RoleManager>.instance.RoleGender;
            unit.ohterInfo.entityID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
            unit.ohterInfo.vipLevel = (uint)SingletonMonoBehaviour<RoleManager>.instance.RoleVipLevel;

        }
        else
        {
            FriendVO friendVO = FriendManager.instance.GetFriendVO(loverInfo.roleID);
            if (friendVO != null)
            {
                unit.ohterInfo.name = friendVO.NickName;
                unit.ohterInfo.gender = (SDO.Gender)friendVO.gender;
                unit.ohterInfo.entityID = friendVO.RoleId;
                ids.Add(friendVO.RoleId);
            }
        }

        // The lover id is always looked up; the friend id only when a friend was found. The local
        // role is not added.
        ids.Add(loverInfo.loverID);
        unit.roleInfo = new RankRoleUnit();

        unit.roleInfo.name = loverInfo.loverFrindship.friendName;
        unit.roleInfo.gender = (SDO.Gender)loverInfo.loverFrindship.gender;
        unit.roleInfo.entityID = loverInfo.loverID;
        unit.rankValue = (long)resp.arrValue[0];
        unit.showRankValue = (long)loverInfo.loverLevel;
        mySingle[unit.rankType] = unit;

        StartCoroutine(GetRoleData_Self(ids.ToArray(), mySingle));
    }

    /// <summary>
    /// Builds the player's own guild entry from the single returned guild: name, level, medal and
    /// id go in ohterInfo, roleInfo is empty with zone 0, and both values come from arrValue[0].
    /// </summary>
    public void getSelfRankResp_Guild(RankType type, RLSGetGuildRankInfoResp resp)
    {
        if (resp.arrGuildInfo.Count != 1)
        {
            return;
        }
        GuildInfo guildInfo = resp.arrGuildInfo[0];
        SDO.RankInfoUnit unit = new SDO.RankInfoUnit();
        unit.rankType = type;
        unit.roleInfo = new RankRoleUnit();
        unit.roleInfo.zoneID = 0;
        unit.ohterInfo = new RankRoleUnit();

        unit.ohterInfo.name = guildInfo.guildName;
        unit.ohterInfo.level = guildInfo.guildLevel;
        unit.ohterInfo.headID = guildInfo.guildMedal;
        unit.ohterInfo.entityID = guildInfo.guildID;
        unit.rankValue = (long)resp.arrValue[0];
        unit.showRankValue = (long)resp.arrValue[0];
        mySingle[unit.rankType] = unit;
        if (currRankType == type)
        {
            setMyRank(false);
        }
    }

    /// <summary>
    /// Builds the Friend tab list for a role rank type. It is ignored on null or when role and
    /// value counts differ. Entries are sorted by value, highest first, and numbered from 1, with
    /// lastRank equal to currRank so no change is shown; values 500, 300 and 100 become ranks 1, 2
    /// and 3. myFriends is replaced only when the local role is in the list.
    /// </summary>
    public void getFriendRankResp_Role(RankType type, SDO.PDBGetRoleRankInfoResp resp)
    {
        if (resp == null)
        {
            return;
        }
        if (resp.arrRoleGeneralInfo.Count != resp.arrValue.Count)
        {
            return;
        }
        Dictionary<int, RankInfoUnit> dic = null;
        if (!allFriendsRankDic.ContainsKey(type))
        {
            dic = new Dictionary<int, RankInfoUnit>();
            allFriendsRankDic.Add(type, dic);
        }
        dic = allFriendsRankDic[type];
        dic.Clear();
        List<RankInfoUnit> lists = new List<RankInfoUnit>();
        for (int i = 0; i < resp.arrRoleGeneralInfo.Count; i++)
        {
            RoleGeneralInfo generalInfo = resp.arrRoleGeneralInfo[i];
            RankInfoUnit unit = new RankInfoUnit();
            unit.roleInfo = new RankRoleUnit();

            unit.roleInfo.name = generalInfo.stRolePublicInfo.szRoleName;
            unit.roleInfo.gender = (SDO.Gender)generalInfo.stRolePublicInfo.gender;
            unit.roleInfo.entityID = generalInfo.stRolePublicInfo.nRoleID;
            unit.rankValue = (long)resp.arrValue[i];
            unit.showRankValue = (long)resp.arrValue[i];
            lists.Add(unit);
        }
        lists.Sort((t1, t2) => { return t2.showRankValue.CompareTo(t1.showRankValue); });
        for (int i = 0; i < lists.Count; i++)
        {
            lists[i].currRank = (i + 1);
            lists[i].lastRank = (i + 1);
            dic.Add(i + 1, lists[i]);
            if (lists[i].roleInfo.entityID == RoleManager.instance.RoleId)
            {
                myFriends = new Dictionary<RankType, RankInfoUnit>();
                myFriends.Add(type, lists[i]);
            }
        }

        // Only the current type on the Friend tab redraws; results for other types are just
        // stored.
        if (currRankType == type && curRankTabIndex == RankProxy.RankTabIndex.Friend)
        {
          
            showRankView();
            RankItemSelect(0);
            setMyRank(false);
        }
    }

    /// <summary>
    /// Builds the Friend tab couple list. Each pair puts the local player or a friend in ohterInfo
    /// and the lover in roleInfo. Pairs whose roleID is neither the local player nor a known friend
    /// are dropped. A pair whose lover already appears as ohterInfo of an earlier pair is skipped,
    /// so A with lover B followed by B with lover A keeps only the first. Pairs are sorted by
    /// rankValue, highest first.
    /// </summary>
    public void getFriendRankResp_Lover(RankType type, RLSGetLoverRankInfoResp resp)
    {
        if (resp == null)
        {
            return;
        }
        if (resp.arrLoverInfo.Count != resp.arrValue.Count)
        {
            return;
        }
        Dictionary<int, RankInfoUnit> dic = null;
        if (!allFriendsRankDic.ContainsKey(type))
        {
            dic = new Dictionary<int, RankInfoUnit>();
            allFriendsRankDic.Add(type, dic);
        }
        dic = allFriendsRankDic[type];
        dic.Clear();
        List<RankInfoUnit> lists = new List<RankInfoUnit>();
        List<long> ids = new List<long>();

        for (int i = 0; i < resp.arrLoverInfo.Count; i++)
        {
            LoverInfo loverInfo = resp.arrLoverInfo[i];

            if (lists.Exists(o => { return o.ohterInfo.entityID == loverInfo.loverID; })) continue;

            RankInfoUnit unit = new RankInfoUnit();
            unit.ohterInfo = new RankRoleUnit();
            if (loverInfo.roleID == SingletonMonoBehaviour<RoleManager>.instance.RoleId)
            {
                unit.ohterInfo.name = SingletonMonoBehaviour<RoleManager>.instance.RoleName;
                unit.ohterInfo.gender = (SDO.Gender)SingletonMonoBehaviour<RoleManager>.instance.RoleGender;
                unit.ohterInfo.entityID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
                unit.ohterInfo.vipLevel = (uint)SingletonMonoBehaviour<RoleManager>.instance.RoleVipLevel;

            }
            else
            {
                FriendVO friendVO = FriendManager.instance.GetFriendVO(loverInfo.roleID);

                if (friendVO == null) continue;
                    
                unit.ohterInfo.name = friendVO.NickName;
                unit.ohterInfo.gender = (SDO.Gender)friendVO.gender;
                unit.ohterInfo.entityID = friendVO.RoleId;

                ids.Add(friendVO.RoleId);
            }

            unit.roleInfo = new RankRoleUnit();

            unit.roleInfo.name = loverInfo.loverFrindship.friendName;
            unit.roleInfo.gender = (SDO.Gender)loverInfo.loverFrindship.gender;
            unit.roleInfo.entityID = loverInfo.loverID;
            ids.Add(loverInfo.loverID);
            unit.rankValue = (long)resp.arrValue[i];
            unit.showRankValue = (long)loverInfo.loverLevel;

            lists.Add(unit);
        }

        lists.Sort((t1, t2) => { return t2.rankValue.CompareTo(t1.rankValue); });
        // myFriends is rebuilt here. If no pair contains the local role, it gets a rank -1
        // placeholder named after the local player, so setMyRank shows the no_rank text.
        myFriends = new Dictionary<RankType, RankInfoUnit>();
        for (int i = 0; i < lists.Count; i++)
        {
            lists[i].currRank = (i + 1);
            lists[i].lastRank = (i + 1);
            dic.Add(i + 1, lists[i]);
            if (lists[i].roleInfo.entityID == RoleManager.instance.RoleId
                || lists[i].ohterInfo.entityID == RoleManager.instance.RoleId)
            {
                myFriends.Add(type, lists[i]);
            }
        }

        if (myFriends.Count == 0)
        {
            RankInfoUnit unit1 = new RankInfoUnit();
            unit1.ohterInfo = new RankRoleUnit();
            unit1.ohterInfo.name = SingletonMonoBehaviour<RoleManager>.instance.RoleName;
            unit1.ohterInfo.gender = (SDO.Gender)SingletonMonoBehaviour<RoleManager>.instance.RoleGender;
            unit1.ohterInfo.entityID = SingletonMonoBehaviour<RoleManager>.instance.RoleId;
            unit1.lastRank = -1;
            unit1.currRank = -1;
            myFriends.Add(type, unit1);
        }

        // Names are looked up only while this type and the Friend tab are on screen;
        // GetLoverRoleData rebuilds the list when they arrive.
        if (currRankType == type && curRankTabIndex == RankProxy.RankTabIndex.Friend)
        {
            //获取玩家的名字信息
                    StartCoroutine(GetLoverRoleData(ids.ToArray(), dic));

            LoverItemSelect(0);
        }
    }

    /// <summary>
    /// Builds the Friend tab guild list, sorted by value with ranks from 1. The local player's
    /// guild, matched through GuildProxy.myGuildInfo, becomes the own entry; without a match, a
    /// rank -1 placeholder is stored instead.
    /// </summary>
    public void getFriendRankResp_Guild(RankType type, RLSGetGuildRankInfoResp resp)
    {
        if (resp == null)
        {
            return;
        }
        Dictionary<int, RankInfoUnit> dic = null;
        if (!allFriendsRankDic.ContainsKey(type))
        {
            dic = new Dictionary<int, RankInfoUnit>();
            allFriendsRankDic.Add(type, dic);
        }
        dic = allFriendsRankDic[type];
        dic.Clear();
        List<RankInfoUnit> lists = new List<RankInfoUnit>();

        for (int i = 0; i < resp.arrGuildInfo.Count; i++)
        {
            GuildInfo guildInfo = resp.arrGuildInfo[i];
            RankInfoUnit unit = new RankInfoUnit();
            unit.roleInfo = new RankRoleUnit();
            unit.roleInfo.zoneID = 0;
            unit.ohterInfo = new RankRoleUnit();
            unit.ohterInfo.name = guildInfo.guildName;
            unit.ohterInfo.level = guildInfo.guildLevel;
            unit.ohterInfo.headID = guildInfo.guildMedal;
            unit.ohterInfo.entityID = guildInfo.guildID;
            unit.rankValue = (long)resp.arrValue[i];
            unit.showRankValue = (long)resp.arrValue[i];
            lists.Add(unit);
        }
        lists.Sort((t1, t2) => { return t2.showRankValue.CompareTo(t1.showRankValue); });
        myFriends = new Dictionary<RankType, RankInfoUnit>();
        for (int i = 0; i < lists.Count; i++)
        {
            lists[i].currRank = (i + 1);
            lists[i].lastRank = (i + 1);
            Util.TryAddValue(dic, i + 1, lists[i]);

            if (Singleton<GuildProxy>.instance.myGuildInfo != null && Singleton<GuildProxy>.instance.myGuildInfo.guildID == lists[i].ohterInfo.entityID)
            {
                Util.TryAddValue(myFriends, type, lists[i]);
            }
        }


        if (myFriends.Count == 0)
        {
            RankInfoUnit unit1 = new RankInfoUnit();
            unit1.ohterInfo = new RankRoleUnit();
            unit1.lastRank = -1;
            unit1.currRank = -1;
            Util.TryAddValue(myFriends, type, unit1);
        }

        if (currRankType == type && curRankTabIndex == RankProxy.RankTabIndex.Friend)
        {
            showRankView();
            GuildItemSelect(0);
        }
    }

    /// <summary>
    /// Handles Single tab responses by mode. Mode 1 fills the front page and works out which menu
    /// types are closed, mode 0 merges a page into allRankDic, and mode 2 replaces mySingleRank
    /// with one entry per rank type.
    /// </summary>
    public void getRankResp(RASGetRankResp resp)
    {
        if (resp.mode == 1)
        {
            openRankList = new List<RankType>(resp.openRank.ToArray());
            closeRankList = new List<RankType>();
            // Checks menu indexes 1 to 8 and adds every type missing from openRank to
            // closeRankList, in that order.
            for (int i = 1; i <= 8; i++)
            {
                RankType type = proxy.getRankTypeByMenuIndex(i);
                if (openRankList.IndexOf(type) == -1)
                {
                    closeRankList.Add(type);
                }
            }
            getRankFirst(resp.rankInfoList);
        }
        else if (resp.mode == 0)
        {
            upDateRankData(allRankDic, resp.rankType, resp.rankInfoList, RankProxy.RankTabIndex.Single);
        }
        else if (resp.mode == 2)
        {
            // Each rank type may appear once per response, since Add throws on a repeated key.
            mySingleRank.Clear();

            foreach (RankInfoUnit unit in resp.rankInfoList)
            {
                mySingleRank.Add(unit.rankType, unit);
            }
        }
    }

    /// <summary>
    /// Looks up roles and copies name, gender and VIP level into whichever side of unit has the
    /// matching id, then calls callback with the rank type it was given. Nothing runs, including
    /// the callback, when the lookup returns null.
    /// </summary>
    IEnumerator GetRoleDateEx(long[] roleIds, RankType rankType, RankInfoUnit unit, Action<RankType> callback = null)
    {
        RefData<List<RoleGeneralInfo>> refData = new RefData<List<RoleGeneralInfo>>();
        yield return StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetRoleRoleGeneralInfo(roleIds, refData));
        if (refData.data != null)
        {
            {
                foreach (RoleGeneralInfo generalInfo in refData.data)
                {
                    if (unit.roleInfo.entityID == generalInfo.stRolePublicInfo.nRoleID)
                    {
                        unit.roleInfo.name = generalInfo.stRolePublicInfo.szRoleName;
                        unit.roleInfo.gender = (SDO.Gender)generalInfo.stRolePublicInfo.gender;
                        unit.roleInfo.vipLevel = (uint)generalInfo.stRolePublicInfo.vipLevel;
                    }
                    else if (unit.ohterInfo != null && unit.ohterInfo.entityID == generalInfo.stRolePublicInfo.nRoleID)
                    {
                        unit.ohterInfo.name = generalInfo.stRolePublicInfo.szRoleName;
                        unit.ohterInfo.gender = (SDO.Gender)generalInfo.stRolePublicInfo.gender;
                        unit.ohterInfo.vipLevel = (uint)generalInfo.stRolePublicInfo.vipLevel;
                    }
                }
            }

            if (callback != null)
            {
                callback(rankType);
            }
        }
    }

    /// <summary>
    /// Uses the same modes as getRankResp, for the All tab. Mode 2 rebuilds myAll. Where roleInfo
    /// is the local role, it gets the local gender, nick and VIP level; otherwise an existing
    /// ohterInfo gets them. For couple entries the partner side is filled from FriendManager.lover
    /// and its details are fetched.
    /// </summary>
    public void getRankAllResp(RASGetAllRankResp resp)
    {
        if (resp.mode == 1)
        {
            getRankFirst(resp.rankInfoList);
        }
        else if (resp.mode == 0)
        {
            upDateRankData(allRankAllDic, resp.rankType, resp.rankInfoList, RankProxy.RankTabIndex.All);
        }
        else if (resp.mode == 2)
        {

            myAll = new Dictionary<RankType, RankInfoUnit>();
            foreach (RankInfoUnit unit in resp.rankInfoList)
            {
                if (unit.roleInfo.entityID == RoleManager.instance.RoleId)
                {
                    unit.roleInfo.gender = (SDO.Gender)SingletonMonoBehaviour<RoleManager>.instance.RoleGender;
                    unit.roleInfo.name = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Nick;
                    unit.roleInfo.vipLevel = (uint)SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.VipLevel;
                }
                else if (unit.ohterInfo != null)
                {
                    unit.ohterInfo.gender = (SDO.Gender)SingletonMonoBehaviour<RoleManager>.instance.RoleGender;
                    unit.ohterInfo.name = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.Nick;
                    unit.ohterInfo.vipLevel = (uint)SingletonMonoBehaviour<RoleManager>.instance.myPlayerData.publicInfo.VipLevel;
                }

                if (unit.rankType == RankType.RankType_Lover)
                {
                    long id = 0;
                    if (unit.roleInfo.entityID == RoleManager.instance.RoleId)
                    {
                        if (FriendManager.instance.lover != null)
                        {
                            if(unit.ohterInfo!=null)
                            {
                                unit.ohterInfo.entityID = FriendManager.instance.lover.RoleId;
                                unit.ohterInfo.name = FriendManager.instance.lover.NickName;
                                unit.ohterInfo.gender = (Gender)FriendManager.instance.lover.gender;
                                id = unit.ohterInfo.entityID;
                            }
                          
                        }

                    }
                    else
                    {
                        if (FriendManager.instance.lover != null)
                        {
                            unit.roleInfo.entityID = FriendManager.instance.lover.RoleId;
                            unit.roleInfo.name = FriendManager.instance.lover.NickName;
                            unit.roleInfo.gender = (Gender)FriendManager.instance.lover.gender;
                            id = unit.roleInfo.entityID;
                        }
                    }
                    if (unit.ohterInfo != null && id != 0)
                    {
                                // currRankType is captured when the lookup starts. The callback
                                // compares it with the type on screen when the answer arrives, so
                                // a category change in between skips the redraw.
                                StartCoroutine(GetRoleDateEx(new long[] { id }, currRankType, unit, (rankType) =>
                                {
                                    if (currRankType == rankType)
                                    {
                                        setMyRank(false);
                                    }
                                }));
                    }
                }
            
                myAll.Add(unit.rankType, unit);
            }
        }
    }

    /// <summary>
    /// Merges a page into the tab dictionary for its type, keyed by currRank. Pages build up over
    /// time, and a later entry with the same rank replaces the stored one; the Friend tab starts
    /// from empty. Ids are then gathered as in getRankFirst. Only when the type and tab are on
    /// screen does it start the lookup that refreshes the list.
    /// </summary>
    void upDateRankData(Dictionary<RankType, Dictionary<int, RankInfoUnit>> dic, RankType type, List<RankInfoUnit> lists, RankProxy.RankTabIndex index)
    {
        Dictionary<int, RankInfoUnit> subDic = null;
        if (!dic.ContainsKey(type))
        {
            subDic = new Dictionary<int, RankInfoUnit>();
            dic.Add(type, subDic);

        }
        subDic = dic[type];
        if (index == RankProxy.RankTabIndex.Friend)
        {
            subDic.Clear();
        }

        List<long> roleIds = new List<long>();
        List<int> guildIds = new List<int>();
        foreach (RankInfoUnit unit in lists)
        {
            if (subDic.ContainsKey(unit.currRank))
            {
                subDic[unit.currRank] = unit;
            }
            else
            {
                subDic.Add(unit.currRank, unit);
            }
            if(type == RankType.RankType_Guild)
            {
                if (unit.ohterInfo != null && !roleIds.Contains(unit.ohterInfo.entityID))
                {
                    guildIds.Add((int)unit.ohterInfo.entityID);
                }
            }
            else if (type == RankType.RankType_Lover)
            {
                if (!roleIds.Contains(unit.roleInfo.entityID))
                {
                    roleIds.Add(unit.roleInfo.entityID);
                }
                if (unit.ohterInfo != null)
                {
                    if (!roleIds.Contains(unit.ohterInfo.entityID))
                    {
                        roleIds.Add(unit.ohterInfo.entityID);
                    }
                }
            }
            else
            {
                if (!roleIds.Contains(unit.roleInfo.entityID))
                {
                    roleIds.Add(unit.roleInfo.entityID);
                }
            }
        }

        if (currRankType == type && curRankTabIndex == index)
        {
            //获取玩家的名字信息
                    if (type == RankType.RankType_Guild)
                    {
                        StartCoroutine(GetGuildData(guildIds.ToArray(), subDic));
                    }
                    else if(type == RankType.RankType_Lover)
                    {
                        StartCoroutine(GetLoverRoleData(roleIds.ToArray(), subDic));
                    }
                    else
                    {
                        StartCoroutine(GetRoleData(roleIds.ToArray(), subDic));
                    }
        }
    }

    /// <summary>
    /// Copies guild names, medals, levels and zones from a by-id request into the stored entries.
    /// It then rebuilds the list and selects the first row if guilds are still shown. A request
    /// error refreshes nothing.
    /// </summary>
    IEnumerator GetGuildData(int[] roleId, Dictionary<int, RankInfoUnit> subDic)
    {
        RLSGetGuildInfoListByIDReq req = new RLSGetGuildInfoListByIDReq();
        req.arrGuildID.AddRange(roleId);
        WaitForResp<RLSGetGuildInfoListByIDReq, RLSGetGuildInfoListByIDResp> net = new WaitForResp<RLSGetGuildInfoListByIDReq, RLSGetGuildInfoListByIDResp>(req);
        yield return StartCoroutine(net);

        if (net.error == null)
        {
            foreach (RankInfoUnit unit in subDic.Values)
            {
                foreach (GuildInfo guildInfo in net.resp.arrGuildInfo)
                {
                    if (unit.ohterInfo != null && unit.ohterInfo.entityID == guildInfo.guildID)
                    {
                        unit.ohterInfo.name = guildInfo.guildName;
                        unit.ohterInfo.headID = guildInfo.guildMedal;
                        unit.ohterInfo.level = guildInfo.guildLevel;
                        unit.ohterInfo.zoneID = (uint)guildInfo.nZoneID;
                        break;
                    }
                }
            }
            if (currRankType == RankType.RankType_Guild)
            {
                showRankView();
                GuildItemSelect(0);
            }
        }
    }

    /// <summary>
    /// Refreshes role details of every own entry in the given dictionary, then redraws the own row;
    /// setMyRank itself checks the current type.
    /// </summary>
    IEnumerator GetRoleData_Self(long[] roleId, Dictionary<RankType, RankInfoUnit> subDic)
    {
        RefData<List<RoleGeneralInfo>> refData = new RefData<List<RoleGeneralInfo>>();
        yield return StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetRoleRoleGeneralInfo(roleId, refData));
        if (refData.data != null)
        {
            {
                foreach (RankInfoUnit unit in subDic.Values)
                {
                    foreach (RoleGeneralInfo generalInfo in refData.data)
                    {
                        if (unit.roleInfo.entityID == generalInfo.stRolePublicInfo.nRoleID)
                        {
                            unit.roleInfo.name = generalInfo.stRolePublicInfo.szRoleName;
                            unit.roleInfo.gender = (SDO.Gender)generalInfo.stRolePublicInfo.gender;
                            unit.roleInfo.vipLevel = (uint)generalInfo.stRolePublicInfo.vipLevel;
                        }
                        else if (unit.ohterInfo != null && unit.ohterInfo.entityID == generalInfo.stRolePublicInfo.nRoleID)
                        {
                            unit.ohterInfo.name = generalInfo.stRolePublicInfo.szRoleName;
                            unit.ohterInfo.gender = (SDO.Gender)generalInfo.stRolePublicInfo.gender;
                            unit.ohterInfo.vipLevel = (uint)generalInfo.stRolePublicInfo.vipLevel;
                        }
                    }
                }
            }
            setMyRank(false);
        }
    }

    /// <summary>
    /// Copies role details into every stored entry of the page's type. It then rebuilds the list
    /// and previews the first row unless guilds are on screen.
    /// </summary>
    IEnumerator GetRoleData(long[] roleId, Dictionary<int, RankInfoUnit> subDic)
    {
        RefData<List<RoleGeneralInfo>> refData = new RefData<List<RoleGeneralInfo>>();
        yield return StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetRoleRoleGeneralInfo(roleId, refData));
        if (refData.data != null)
        {
            {
                foreach (RankInfoUnit unit in subDic.Values)
                {
                    foreach (RoleGeneralInfo generalInfo in refData.data)
                    {
                        if (unit.roleInfo.entityID == generalInfo.stRolePublicInfo.nRoleID)
                        {
                            unit.roleInfo.name = generalInfo.stRolePublicInfo.szRoleName;
                            unit.roleInfo.gender = (SDO.Gender)generalInfo.stRolePublicInfo.gender;
                            unit.roleInfo.vipLevel = (uint)generalInfo.stRolePublicInfo.vipLevel;
                        }
                        else if (unit.ohterInfo != null && unit.ohterInfo.entityID == generalInfo.stRolePublicInfo.nRoleID)
                        {
                            unit.ohterInfo.name = generalInfo.stRolePublicInfo.szRoleName;
                            unit.ohterInfo.gender = (SDO.Gender)generalInfo.stRolePublicInfo.gender;
                            unit.ohterInfo.vipLevel = (uint)generalInfo.stRolePublicInfo.vipLevel;
                        } 
                    }
                }
            }
            if (currRankType != RankType.RankType_Guild)
            {
                showRankView();
                RankItemSelect(0);
            }
        }
    }

    /// <summary>
    /// Works like GetRoleData for couples but allows a missing roleInfo. The list is rebuilt only
    /// while couples are on screen.
    /// </summary>
    IEnumerator GetLoverRoleData(long[] roleId, Dictionary<int, RankInfoUnit> subDic)
    {
        RefData<List<RoleGeneralInfo>> refData = new RefData<List<RoleGeneralInfo>>();
        yield return StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetRoleRoleGeneralInfo(roleId, refData));
        if (refData.data != null)
        {
            {
                foreach (RankInfoUnit unit in subDic.Values)
                {
                    foreach (RoleGeneralInfo generalInfo in refData.data)
                    {
                        if (unit.roleInfo != null && unit.roleInfo.entityID == generalInfo.stRolePublicInfo.nRoleID)
                        {
                            unit.roleInfo.name = generalInfo.stRolePublicInfo.szRoleName;
                            unit.roleInfo.gender = (SDO.Gender)generalInfo.stRolePublicInfo.gender;
                            unit.roleInfo.vipLevel = (uint)generalInfo.stRolePublicInfo.vipLevel;
                        }
                        else if (unit.ohterInfo != null && unit.ohterInfo.entityID == generalInfo.stRolePublicInfo.nRoleID)
                        {
                            unit.ohterInfo.name = generalInfo.stRolePublicInfo.szRoleName;
                            unit.ohterInfo.gender = (SDO.Gender)generalInfo.stRolePublicInfo.gender;
                            unit.ohterInfo.vipLevel = (uint)generalInfo.stRolePublicInfo.vipLevel;
                        }
                    }
                }
            }
            if (currRankType == RankType.RankType_Lover)
            {
                showRankView();
                LoverItemSelect(0);
            }
        }
    }

    /// <summary>
    /// Opens the detail view for the type of a front page slot; Item_3 maps to firstRankList[2].
    /// Types above RankType_Guild also scroll the menu down six cells. The tab is highlighted
    /// through rankmenuDic, data is requested, and the own row and list are drawn. Clicks on empty
    /// slots, or before the front page has data, do nothing.
    /// </summary>
    private void clickFirstItemHandler(GameObject btn)
    {
        if (firstRankList == null)
            return;
        int index = 1;
        int.TryParse(btn.name.Split('_')[1], out index);
        // With two entries, Item_3 gives index 3, which is not below 3, so the click is ignored.
        if (index < firstRankList.Count + 1)
        {
            RankInfoUnit unit = firstRankList[index - 1];
            currRankType = unit.rankType;
            if (!RankView.activeSelf)
            {
                AllRank.SetActive(false);
                RankView.SetActive(true);
            }
            curRankMode = 0;
            getRankRequest();
            if (unit.rankType > RankType.RankType_Guild)
            {
                customMenuGrid.dragByCell(false, 6);
            }
            if (rankmenuDic.ContainsKey(currRankType))
            {
                setMenuBtn(rankmenuDic[currRankType]);
            }
            currRankType = unit.rankType;
            setMyRank(false);
            showRankView();
        }
    }

    /// <summary>
    /// 自己角色创建
    /// </summary>
    void setMyAvatar()
    {
        PlayerData playerData = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;
        uint gender = playerData.publicInfo.Gender;

        setAvatar(gender, playerData.publicInfo.avatarList, RankType.RankType_FighterScore, SingletonMonoBehaviour<RoleManager>.instance.RoleId);
    }

    /// <summary>
    /// 角色穿衣
    /// </summary>
    /// <param name="gender"></param>
    /// <param name="avatarList"></param>
    void setAvatar(uint gender, List<uint> avatarList, RankType rankType,long roleId)
    {
        float height = 0;
        Player currPlayer = null;
        if (gender == 1)
        {
            if (boyPlayer == null)
            {
                currPlayer = SingletonBehaviour<EntityManager>.instance.CreatePlayer(gender, show3d.layer, show3d.target);
                boyPlayer = currPlayer;
                height = 0.3f;
            }
            else
            {
                currPlayer = boyPlayer;
            }
            if (girlPlayer != null)
            {
                Utility.Hide(girlPlayer.gameObject);
            }
        }
        else if (gender == 2)
        {
            if (girlPlayer == null)
            {
                currPlayer = SingletonBehaviour<EntityManager>.instance.CreatePlayer(gender, show3d.layer, show3d.target);
                girlPlayer = currPlayer;
                height = 0.3f;
            }
            else
            {
                currPlayer = girlPlayer;
            }
            if (boyPlayer != null)
            {
                Utility.Hide(boyPlayer.gameObject);
            }
        }
        if (currPlayer != null)
        {
            currPlayer.Wear(avatarList, true);
            VipPlayerBridge.Get(currPlayer.gameObject).BindRoleId(roleId);
            if (rankType != RankType.RankType_Lover)
            {
                Utility.Show(currPlayer.gameObject, true);
            }
        }
        show3d.DelayShow(height);
    }

    /// <summary>
    /// Closes the panel through UIManager by its UI path.
    /// </summary>
    void closeHandler(GameObject btn)
    {
        SingletonBehaviour<UIManager>.instance.DestroyPanel("UI/RankPanel", false, true);
    }
    /// <summary>
    /// 包含情侣，公会
    /// </summary>
    /// <param name="data"></param>
    void onClickItem(CustomData data)
    {
        RankPanelData temp = data as RankPanelData;
        if (temp == null || temp.unit == null)
        {
            return;
        }
        if (temp.rankType == RankType.RankType_Lover)
        {
            if (temp.unit.ohterInfo == null || temp.unit.ohterInfo.entityID == 0)
            {
                return;
            }
            if (temp.unit.roleInfo == null || temp.unit.roleInfo.entityID == 0)
            {
                return;
            }
        }
        if (temp.unit.currRank > 0 && temp.unit.currRank <= 3)
        {
            Utility.Show(FineSp.gameObject, true);
            FineSp.spriteName = "no." + temp.unit.currRank;
        }
        else
        {
            Utility.Hide(FineSp.gameObject);
        }
        if (temp.rankType == RankType.RankType_Guild)
        {
            // 公会
            Utility.Hide(FineSp.gameObject);
            PlayerData data1 = SingletonMonoBehaviour<RoleManager>.instance.myPlayerData;

            StartCoroutine(GetGuildInfo(data1.publicInfo.RoleID));
            hidePlayer();
            hideLoverPlayer();
        }
        else if (temp.rankType == RankType.RankType_Lover)
        {
            hidePlayer();
            hideLoverPlayer();
            if (temp.unit.roleInfo != null && temp.unit.roleInfo.entityID != 0)
            {
                GetAvatarInfo((uint)temp.unit.roleInfo.gender, temp.unit.roleInfo.entityID, RankType.RankType_Lover, delegate(LoverData _loveData)
                {
                    loveData = _loveData;
                    if (temp.unit.ohterInfo != null && temp.unit.ohterInfo.entityID != 0)
                    {
                        GetAvatarInfo((uint)temp.unit.ohterInfo.gender, temp.unit.ohterInfo.entityID, RankType.RankType_Lover, getLoverBack, (int)temp.unit.ohterInfo.vipLevel);
                    }
                }, (int)temp.unit.roleInfo.vipLevel);
            }
            if (temp.unit.roleInfo != null)
            {
                PlayLoveTokenEffect(temp.unit.roleInfo.entityID);
            }
        }
        else
        {
            hideLoverPlayer();
            if (temp.unit.roleInfo != null)
                GetAvatarInfo((uint)temp.unit.roleInfo.gender, temp.unit.roleInfo.entityID, RankType.RankType_FighterScore, null, (int)temp.unit.roleInfo.vipLevel);
        }
    }

    /// <summary>
    /// Fetches the couple data for entityID and, when it carries a keepsake effect id, plays that
    /// effect between the two couple models. Each slot uses its boy model when one exists and its
    /// girl model otherwise. It stops if either slot has no model, or if LoveToken has no effect
    /// for that id and level.
    /// </summary>
    public void PlayLoveTokenEffect(long entityID)
    {
        StartCoroutine(SingletonMonoBehaviour<FriendManager>.instance.getOtherLoadLover(entityID, delegate(RLSGetLoverInfoResp resp)
        {
            if (resp.loverInfo != null)
            {
                if (resp.loverInfo.nKeepsakeSEID != 0)
                {
                    UnityEngine.GameObject meObject = null;
                    Player minePlayer = null;
                    if (loverGirl1Player != null)
                    {
                        meObject = loverGirl1Player.gameObject;
                        minePlayer = loverGirl1Player;
                    }
                    if (loverboy1Player != null)
                    {
                        meObject = loverboy1Player.gameObject;
                        minePlayer = loverboy1Player;
                    }
                    if (meObject == null)
                    {
                        return; 
                    }
                    Player otherPlayer = null;
                    UnityEngine.GameObject otherObject = null;
                    if (loverGirl2Player != null)
                    {
                        otherObject = loverGirl2Player.gameObject;
                        otherPlayer = loverGirl2Player;
                    }
                    if (loverboy2Player != null)
                    {
                        otherObject = loverboy2Player.gameObject;
                        otherPlayer = loverboy2Player;
                    }
                    if (otherObject == null)
                    {
                        return;
                    }
                    LoveToken.EffectInfo effectInfo = Singleton<LoveToken>.instance.getEffectByTypeIdAndLevel(resp.loverInfo.nKeepsakeSEID, resp.loverInfo.nKeepsakeLevel);
                    if (effectInfo == null)
                    {
                        return;
                    }
                    loverIdleBridge.player1 = minePlayer;
                    loverIdleBridge.player2 = otherPlayer;
                    loverIdleBridge.loverTokenEffectId = effectInfo.effectId;
                    loverIdleBridge.PlayLoverTokenEffect();
                }
            }
        }));
    }

    /// <summary>
    /// Starts GetAvatarNet with the same arguments, so callers get the avatar asynchronously.
    /// </summary>
    public void GetAvatarInfo(uint gender, long roleId, RankType rankType = RankType.RankType_FighterScore, Action<LoverData> backHandler = null,int vipLevel = 0)
    {
        StartCoroutine(GetAvatarNet(gender, roleId, rankType, backHandler,vipLevel));
    }

    /// <summary>
    /// Waits for the role's avatar list and dresses the preview with setAvatar. When a handler is
    /// given, it then passes gender, avatar list and rank type on in a new LoverData.
    /// </summary>
    IEnumerator GetAvatarNet(uint gender, long roleId, RankType rankType, Action<LoverData> backHandler,int vipLevel)
    {
        RefData<List<uint>> refData = new RefData<List<uint>>();
        yield return StartCoroutine(SingletonMonoBehaviour<RoleManager>.instance.GetRoleAvatarInfo(roleId, refData));
        setAvatar(gender, refData.data, rankType, roleId);

        if (backHandler != null)
        {
            LoverData _loveData=new LoverData();
            _loveData.gender = gender;
            _loveData.avatarList = refData.data;
            _loveData.rankType = rankType;
            backHandler(_loveData);
        }
    }




    /// <summary>
    /// Places the couple: loveData, stored by the first callback, fills slot 1 and _loveData fills
    /// slot 2. Each slot's model is picked by gender (2 girl, 1 boy), created once with
    /// AutoSetHeight off, dressed, and shown after all models were hidden. The idle effect plays
    /// only when both slots have a model. DelayShow gets 0.3 only if a model was just created.
    /// </summary>
    void getLoverBack(LoverData _loveData)
    {
        float height = 0;
        hideLoverPlayer();
        hidePlayer();
        Player currPlayer = null;
        Player otherPlayer = null;
        if (loveData.gender == 2)
        {
            if (loverGirl1Player == null)
            {
                loverGirl1Player = SingletonBehaviour<EntityManager>.instance.CreatePlayer(loveData.gender, show3d.layer, show3d.target) as Player;
                loverGirl1Player.AutoSetHeight = false;
                height = 0.3f;
            }
            loverGirl1Player.Wear(loveData.avatarList, true);
            currPlayer = loverGirl1Player;
        }

        if (_loveData.gender == 2)
        {
            if (loverGirl2Player == null)
            {
                loverGirl2Player = SingletonBehaviour<EntityManager>.instance.CreatePlayer(_loveData.gender, show3d.layer, show3d.target) as Player;
                loverGirl2Player.AutoSetHeight = false;
                height = 0.3f;
            }
            loverGirl2Player.Wear(_loveData.avatarList, true);
            otherPlayer = loverGirl2Player;
        }
        if (loveData.gender == 1)
        {
            if (loverboy1Player == null)
            {
                loverboy1Player = SingletonBehaviour<EntityManager>.instance.CreatePlayer(loveData.gender, show3d.layer, show3d.target) as Player;
                loverboy1Player.AutoSetHeight = false;
                height = 0.3f;
            }
            loverboy1Player.Wear(loveData.avatarList, true);
            currPlayer = loverboy1Player;
        }

        if (_loveData.gender == 1)
        {
            if (loverboy2Player == null)
            {
                loverboy2Player = SingletonBehaviour<EntityManager>.instance.CreatePlayer(_loveData.gender, show3d.layer, show3d.target) as Player;
                loverboy2Player.AutoSetHeight = false;
                height = 0.3f;
            }
            loverboy2Player.Wear(_loveData.avatarList, true);
            otherPlayer = loverboy2Player;
        }

        if (currPlayer != null)
        {
            currPlayer.Show();
        }
        if (otherPlayer != null)
        {
            otherPlayer.Show();
        }

        if (currPlayer != null && otherPlayer != null)
        {
            loverIdleBridge.player1 = currPlayer;
            loverIdleBridge.player2 = otherPlayer;
            loverIdleBridge.idleEffectId = 102;
            loverIdleBridge.Play();
        }

        show3d.DelayShow(height);
    }

    /// <summary>
    /// Writes the selected guild's member count as memberNum/memContain, such as 12/50, and puts
    /// its declaration in both the join view and the member view.
    /// </summary>
    void GetguildInfoHandler(GuildInfo guild)
    {
        UILabel num = guildInfo.gameObject.transform.Find("num").gameObject.GetComponent<UILabel>();
        num.text = guild.memberNum + "/" + guild.memContain;

        UILabel info = guildInfo.gameObject.transform.Find("info").gameObject.GetComponent<UILabel>();

        UILabel stay = guildInfo.gameObject.transform.Find("haveInfo/infoTxt").gameObject.GetComponent<UILabel>();
        stay.text = info.text = guild.declaration;
    }

    /// <summary>
    /// A guild with a non-empty name means the local player has one: the apply button and join info
    /// are hidden and haveInfo is shown. Otherwise the reverse.
    /// </summary>
    void getMineGuildInfo(GuildInfo guildIn)
    {
        if (guildIn != null && guildIn.guildName != string.Empty)
        {
            Utility.Hide(applyBtn.gameObject);

            GameObject info = guildInfo.gameObject.transform.Find("info").gameObject;
            Utility.Hide(info);
            GameObject stay = guildInfo.gameObject.transform.Find("haveInfo").gameObject;
            Utility.Show(stay, true);

        }
        else
        {
            GameObject info = guildInfo.gameObject.transform.Find("info").gameObject;
            Utility.Show(info, true);
            GameObject stay = guildInfo.gameObject.transform.Find("haveInfo").gameObject;
            Utility.Hide(stay);
            Utility.Show(applyBtn.gameObject,true);
        }
    }

    /// <summary>
    /// Fetches a role's guild; a null result leaves the guild panel as it is.
    /// </summary>
    IEnumerator GetGuildInfo(long roleId)
    {
        RefData<GuildInfo> refData = new RefData<GuildInfo>();
        yield return StartCoroutine(Singleton<GuildProxy>.instance.GetRoleGuildInfo(roleId, refData));
        if (refData.data != null)
        {
            getMineGuildInfo(refData.data);
        }
    }

    /// <summary>
    /// Hides the single-player models if they exist; the UnityEngine.Object truth test also treats
    /// destroyed models as absent.
    /// </summary>
    void hidePlayer()
    {
        if (boyPlayer)
        {
            boyPlayer.Hide();
        }
        if (girlPlayer)
        {
            girlPlayer.Hide();
        }
    }

    /// <summary>
    /// Hides all four couple models and stops the bridge's effects.
    /// </summary>
    void hideLoverPlayer()
    {
        if (loverGirl1Player != null)
        {
            loverGirl1Player.Hide();
        }
        if (loverGirl2Player != null)
        {
            loverGirl2Player.Hide();
        }
        if (loverboy1Player != null)
        {
            loverboy1Player.Hide();
        }
        if (loverboy2Player != null)
        {
            loverboy2Player.Hide();
        }
        loverIdleBridge.StopEffect();
    }

    /// <summary>
    /// Previews currUnit for the current type through onClickItem; nothing happens while currUnit
    /// is null.
    /// </summary>
    void clickMyRank(GameObject go)
    {
        if (currRankPanelData == null)
        {
            currRankPanelData = new RankPanelData();
        }
        currRankPanelData.rankType = currRankType;
        currRankPanelData.unit = currUnit;
        onClickItem(currRankPanelData);

    }

    /// <summary>
    /// Previews the stored entry with currRank 1 for the current type and tab. If none is found,
    /// onClickItem gets a null unit and returns.
    /// </summary>
    void showFrist()
    {
        SDO.RankInfoUnit firstUnit = null;
        if (currRankType == RankType.RankType_FighterScore)
        {
            return;
        }
        Dictionary<RankType, Dictionary<int, RankInfoUnit>> dic = null;

        if (curRankTabIndex == RankProxy.RankTabIndex.Single)
        {
            dic = allRankDic;
        }
        else if (curRankTabIndex == RankProxy.RankTabIndex.All)
        {
            dic = allRankAllDic;
        }
        else if (curRankTabIndex == RankProxy.RankTabIndex.Friend)
        {
            dic = allFriendsRankDic;
        }
        else
        {
            return;
        }

        if (!dic.ContainsKey(currRankType))
        {
            return;
        }

        Dictionary<int, RankInfoUnit> subDic = dic[currRankType];
        foreach (KeyValuePair<int, RankInfoUnit> kvp in subDic)
        {
            if (kvp.Value.currRank == 1)
            {
                firstUnit = kvp.Value;
                break;
            }
        }
        if (currRankPanelData == null)
        {
            currRankPanelData = new RankPanelData();
        }
        currRankPanelData.rankType = currRankType;
        currRankPanelData.unit = firstUnit;
        onClickItem(currRankPanelData);
    }

    /// <summary>
    /// Shows the rule text stored under rank_desc.
    /// </summary>
    public void clickHelpBtnHandler()
    {
        //介绍信息
        Singleton<SystemProxy>.instance.ShowCommonRule("rank_desc");
    }

    /// <summary>
    /// Clears the static item callbacks first, because they belong to the classes and would
    /// otherwise still point at this destroyed panel. It then removes the listeners added in Start,
    /// destroys the pooled objects and drops the stored rank data.
    /// </summary>
    void OnDestroy()
    {
        // 移除 grid event
        RankPanelItem.Action_Select = null;
        RankPanelItem.Action_ClickIcon = null;
        RankPanelLoveItem.Action_Select = null;
        RankPanelGuildItem.Action_Select = null;

        // The effect is stopped only while EffectManager still has an instance.
        if (SingletonMonoBehaviour<EffectManager>.instance != null)
        {
            loverIdleBridge.StopEffect();
        }
        
        UIEventListener.Get(gameObject.transform.Find("Menu/UpArrow").gameObject).onClick -= OnPressArrow;
        UIEventListener.Get(gameObject.transform.Find("Menu/DownArrow").gameObject).onClick -= OnPressArrow;

        UIEventListener.Get(gameObject.transform.Find("Exit").gameObject).onClick -= closeHandler;

        joinGuildProxy.GetguildInfoHandler -= GetguildInfoHandler;
       
        UIEventListener.Get(Myrank).onClick -= clickMyRank;
        UIEventListener.Get(MyLoverRank).onClick -= clickMyRank;
        UIEventListener.Get(MyGuidRank).onClick -= clickMyRank;

        for (int i = 0; i < maxMun; i++)
        {
            GameObject go = MenuGrid.transform.Find("Tab_" + i).gameObject;

            UIEventListener.Get(go).onClick -= ClickMenuBtn;
        }

        for (int i = 1; i < 3; i++)
        {
            GameObject go = RankView.transform.Find("Tab/type/" + i).gameObject;
            UIEventListener.Get(go).onClick -= toggleClick;
        }

        for (int i = 1; i < 5; i++)
        {
            GameObject go = FirstContainer.transform.Find("Item_" + i).gameObject;
            UIEventListener.Get(go).onClick -= clickFirstItemHandler;
        }

        foreach (GameObject item in rankListPool)
        {
            UIEventListener.Get(item).onClick -= ClickListHandler;
            GameObject.Destroy(item);
        }

        GameObject.Destroy(rankPoolGameObject);

        MenuGrid = null;

        proxy = null;

        AllRank = null;

        RankView = null;

        FirstContainer = null;

        Myrank = null;

        rankListPool = null;

        rankPoolGameObject = null;

        if (allRankDic != null)
        {
            allRankDic.Clear();
        }
        allRankDic = null;

        if (allRankAllDic != null)
        {
            allRankAllDic.Clear();
        }
        if (allFriendsRankDic != null)
        {
            allFriendsRankDic.Clear();
        }
        allRankAllDic = null;

        if (mySingle != null)
        {
            mySingle.Clear();
        }

        if (myAll != null)
        {
            myAll.Clear();
        }
        myAll = null;

        
        Util.ClearMemory();
    }
}
